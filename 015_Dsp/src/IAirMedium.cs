/*
 * Adds a read-only speed of sound to the atmosphere data contract; AirMedium implements it.
 */
using s3;

namespace s3
{
    public interface IAirMedium : IAtmosphereData
    {

        double SoundSpeed
        {
            get;
        }
    }
}
