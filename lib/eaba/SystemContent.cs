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
    }
}
