/*
 * Writes an object's state to an IBinaryWriter, the counterpart of IReadable.
 */
namespace s3
{
    public interface IWritable
    {

        void Write(IBinaryWriter writer);
    }
}
