namespace s4lo
{
    /// <summary>
    /// Keeps the S4 data of a loaded file as the bytes given, so that saving the file again writes it
    /// back unchanged. Its only caller, PropertyStore, always asks for the binary form.
    /// </summary>
    public class BinaryStore : IBinaryStore
    {
        private byte[] m_data = new byte[0];

        public void S4FileLoadFromByteArray(byte[] data, bool binary)
        {
            m_data = (byte[])data.Clone();
        }

        /// <summary>
        /// An empty store gives an empty array, so the caller can leave the data out.
        /// </summary>
        public byte[] S4FileSaveToByteArray(bool binary)
        {
            return (byte[])m_data.Clone();
        }
    }
}
