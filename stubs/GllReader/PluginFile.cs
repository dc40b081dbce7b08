// Stands in for a plug-in file that a GLL file of the vendor's GLL library carries (the plug-in assemblies and their
// metadata document, config.xml or plug-in_specification.xml): its file name and its bytes as stored.
namespace eaba
{
    public class PluginFile
    {
        public PluginFile(string name, byte[] content)
        {
            Name = name;
            Content = content;
        }

        public string Name { get; }

        public byte[] Content { get; }
    }
}
