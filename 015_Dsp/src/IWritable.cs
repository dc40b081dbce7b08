namespace Dsp
{
    public interface IWritable
    {

        void Write(IBinaryWriter writer);
    }
}
