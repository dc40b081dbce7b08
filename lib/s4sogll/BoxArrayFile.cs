using System.IO;

namespace s4sogll
{
    /// <summary>
    /// Opens the GLL file of a single-loudspeaker (box-array) project; each source built from it is a project of
    /// its own on the file's bytes.
    /// </summary>
    public static class BoxArrayFile
    {
        public static EngineHandle Load(FileInfo file)
        {
            return new EngineHandle(File.ReadAllBytes(file.FullName));
        }
    }
}
