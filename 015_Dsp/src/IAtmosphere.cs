/*
 * Contract for a mutable atmospheric state that computes air absorption for any frequency;
 * AtmosphereState implements it and CachedAtmosphere wraps it.
 */
namespace s3
{
    public interface IAtmosphere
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

        double ComputeAbsorption(double frequency);
    }
}
