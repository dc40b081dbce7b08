namespace Licensing
{
    /// <summary>
    /// Writes a whole export under a file prefix; nvfq is the file type's name in the save dialog,
    /// nvfp its extension.
    /// </summary>
    internal abstract class FileWriter
    {
        public abstract string nvfq { get; }

        public abstract string nvfp { get; }

        public abstract void wvep(string filePrefix, WriterSettings settings);
    }
}
