namespace s3
{
    /// <summary>
    /// An item that reads and writes itself in binary and hands out a copy of itself.
    /// </summary>
    public interface IBinarySerializable : IReadable, IWritable, IObjectProvider
    {
    }
}
