/*
 * Declares reading of primitive values, arrays and strings from a binary source with a movable
 * position; AirMedium.Read consumes four doubles through it.
 */
namespace s3
{
    public interface IBinaryReader
    {

        long GetPosition();

        void SetPosition(long position);

        byte ReadByte();

        byte[] ReadBytes(int count);

        short ReadInt16();

        short[] ReadInt16Array(int count);

        int ReadInt32();

        long ReadInt64();

        float ReadSingle();

        double ReadDouble();

        string ReadString();

        string ReadStringOfLength(short length);
    }
}
