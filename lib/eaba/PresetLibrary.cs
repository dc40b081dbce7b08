namespace eaba
{
    /// <summary>
    /// The named line-array configurations (presets) of a GLL system, in the order the file gives them.
    /// </summary>
    public class PresetLibrary
    {
        public PresetLibrary(ReadOnlyItemList<KeyValueEntry> entries)
        {
            Entries = entries;
        }

        public ReadOnlyItemList<KeyValueEntry> Entries { get; }
    }
}
