using System.IO;
using System.Text;

namespace Licensing
{
    /// <summary>
    /// Writes a loudspeaker system's file with a configuration (the box types, input configurations and
    /// filters of its elements) in it: the text a loudspeaker project is computed from.
    /// </summary>
    internal static class ConfigurationWriter
    {
        public static void Write(TextWriter writer, eaba.License system, eaba.Preset configuration)
        {
            var document = new S3.SystemDocument();
            document.Load(system.Data);
            configuration.Write(document);
            writer.Write(new UTF8Encoding(false).GetString(document.ToArray()));
        }
    }
}
