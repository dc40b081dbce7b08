namespace eaba
{
    /// <summary>
    /// A named line-array configuration (preset) that a GLL system carries: its key (Name), the title it is offered
    /// under, and the configuration (Value).
    /// </summary>
    public class KeyValueEntry : uupg
    {
        public KeyValueEntry(string name, string title, Preset value)
        {
            Name = name;
            Title = title;
            Value = value;
        }

        public string Title { get; }

        public Preset Value { get; }
    }
}
