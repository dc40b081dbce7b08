/*
 * Loads an object's state from an IBinaryReader; AirMedium's implementation returns 0.
 */
namespace s3
{
    public interface IReadable
    {

        int Read(IBinaryReader reader);
    }
}
