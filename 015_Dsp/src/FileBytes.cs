namespace s3
{
    /// <summary>
    /// Whole-file byte access for the readers and for comparing a saved file with its settings.
    /// </summary>
    public static class FileBytes
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// False, with no bytes, where the file cannot be read.
        /// </summary>
        public static bool TryRead(string path, out byte[] bytes)
        {
            try
            {
                bytes = System.IO.File.ReadAllBytes(path);
                return true;
            }
            catch (System.Exception)
            {
                bytes = null;
                return false;
            }
        }
    }
}
