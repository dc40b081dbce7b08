using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// What a GLL system holds besides its header: its frames, its box types, its filter library and the plug-in files it carries.
    /// </summary>
    public class SystemContent
    {
        public SystemContent(ReadOnlyItemList<ItemEntry> frames, ReadOnlyItemList<ArrayTypeDefinition> arrayTypes, ReadOnlyItemList<LibraryEntry> libraryEntries, IList<PluginFile> pluginFiles)
        {
            Frames = frames;
            ArrayTypes = arrayTypes;
            LibraryEntries = libraryEntries;
            PluginFiles = pluginFiles;
        }

        public ReadOnlyItemList<ItemEntry> Frames { get; }

        public ReadOnlyItemList<ArrayTypeDefinition> ArrayTypes { get; }

        public ReadOnlyItemList<LibraryEntry> LibraryEntries { get; }

        public IList<PluginFile> PluginFiles { get; }

        /// <summary>
        /// The splay angles allowed between box types, per frame; empty where the system gives none.
        /// </summary>
        public ReadOnlyItemList<SplayTable> SplayTables { get; set; } = new ReadOnlyItemList<SplayTable>();

        /// <summary>
        /// The limits on the array's boxes (Elements) and on its rigging (Connectors); empty where the system gives none.
        /// </summary>
        public IList<ConditionEntry> Elements { get; set; } = new List<ConditionEntry>();

        public IList<ConditionEntry> Connectors { get; set; } = new List<ConditionEntry>();
    }
}
