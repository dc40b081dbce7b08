namespace eaba
{
    /// <summary>
    /// One slot of a box type's input configuration: the output it feeds (Target, "noinput" for none) and the
    /// filter library entry it is set from.
    /// </summary>
    public class ConnectionSlot
    {
        public ConnectionSlot(string target, string entryName)
        {
            Target = target;
            EntryName = entryName;
        }

        public string Target { get; }

        public string EntryName { get; }

        public void GetParts(out string target, out string entryName)
        {
            target = Target;
            entryName = EntryName;
        }
    }
}
