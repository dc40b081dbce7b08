namespace Geometry
{
    public interface IBinarySource
    {
        /// <summary>
        /// Returns the object's contents as a byte array.
        /// </summary>
        byte[] ToBytes();

        /// <summary>
        /// The type name stored beside the bytes and checked on reading.
        /// </summary>
        string GetDataTypeIndicator();

        /// <summary>
        /// Builds a new value from bytes that ToBytes wrote; the receiver is not changed.
        /// </summary>
        IBinarySource InitFromDataBytes(byte[] data);
    }
}
