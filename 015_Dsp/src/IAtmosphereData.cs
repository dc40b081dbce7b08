/*
 * Contract for atmospheric state whose absorption is read by band index, as CachedAtmosphere
 * provides it, rather than by frequency.
 */
namespace s3
{
    public interface IAtmosphereData
    {

        double Temperature
        {
            get;
            set;
        }

        double Humidity
        {
            get;
            set;
        }

        double Pressure
        {
            get;
            set;
        }

        double AbsorptionAt(int band);
    }
}
