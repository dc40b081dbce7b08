using System.IO;
using S3;

namespace eaba
{
    /// <summary>
    /// Reads a line-array configuration file (.xglc, the layout of Preset.Read) for a system. The read fails when the
    /// file's frame or one of its box types is not the system's; a file that does not parse throws.
    /// </summary>
    public static class BoxConfigurationReader
    {
        public static void Read(string fileName, License license, out Preset configuration, out ReadResult result)
        {
            var document = new SystemDocument();
            document.Load(File.ReadAllBytes(fileName));
            configuration = new Preset();
            configuration.Read(document);
            if (license.Content.Frames.Find(configuration.GetTypeKey()) == null)
            {
                result = new ReadResult(ReadStatus.Failed, "The frame '" + configuration.GetTypeKey() + "' is not one of the system '" + license.Name + "'.");
                return;
            }
            foreach (ArrayElement element in configuration.Elements)
            {
                if (license.Content.ArrayTypes.Find(element.GetTypeName()) == null)
                {
                    result = new ReadResult(ReadStatus.Failed, "The box type '" + element.GetTypeName() + "' is not one of the system '" + license.Name + "'.");
                    return;
                }
            }
            result = new ReadResult(ReadStatus.Succeeded, "");
        }
    }
}
