using Dsp;

namespace Dsp
{
    /// <summary>
    /// Adds sound speed derived from temperature.
    /// </summary>
    public interface IAirMedium : IAtmosphereData
    {

        double SoundSpeed
        {
            get;
        }
    }
}
