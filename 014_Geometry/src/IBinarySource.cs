namespace Geometry
{
    public interface IBinarySource
    {
        /// <summary>
        /// Returns the object's contents as a byte array.
        /// </summary>
        byte[] ToBytes();
    }
}
