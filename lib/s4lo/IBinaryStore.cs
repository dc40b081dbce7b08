namespace s4lo
{
    /// <summary>
    /// The S4 data that a store carries beside its own values, loaded from and saved to one byte array.
    /// </summary>
    public interface IBinaryStore : IDataStore
    {
        void S4FileLoadFromByteArray(byte[] data, bool binary);
        byte[] S4FileSaveToByteArray(bool binary);
    }
}
