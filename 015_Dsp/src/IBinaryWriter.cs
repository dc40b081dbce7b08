/*
 * Declares writing of primitive values and strings to a binary target with a movable position, the
 * counterpart AirMedium.Write uses; WriteText also takes an explicit length.
 */
namespace s3
{
    public interface IBinaryWriter
    {

        long GetPosition();

        void SetPosition(long position);

        void WriteByte(byte value);

        void WriteInt16(short value);

        void WriteInt32(int value);

        void WriteInt64(long value);

        void WriteSingle(float value);

        void WriteDouble(double value);

        void WriteString(string value);

        void WriteText(string value);

        void WriteText(string value, int length);
    }
}
