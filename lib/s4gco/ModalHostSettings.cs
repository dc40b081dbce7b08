namespace s4gco
{
    /// <summary>
    /// What a modal host window shows: its title, the hosted view, the key its position is kept
    /// under, and the not-supported flag the host is given.
    /// </summary>
    public class ModalHostSettings
    {
        public ModalHostSettings(string title, object view, string key, bool notSupported)
        {
            Title = title;
            View = view;
            Key = key;
            NotSupported = notSupported;
        }

        public string Title { get; private set; }
        public object View { get; private set; }
        public string Key { get; private set; }
        public bool NotSupported { get; private set; }
    }
}
