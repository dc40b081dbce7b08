namespace Licensing
{
    /// <summary>
    /// Writes a whole export under a file prefix; FileTypeName is the file type's name in the save dialog,
    /// Extension its extension.
    /// </summary>
    internal abstract class FileWriter
    {
        public abstract string FileTypeName { get; }

        public abstract string Extension { get; }

        public abstract void Write(string filePrefix, WriterSettings settings);
    }
}
