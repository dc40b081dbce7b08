/*
 * Adapts an IAtmosphere, which computes absorption for a frequency, to IAtmosphereData, which
 * looks absorption up by band index on a SampledScale. All bands are computed together on the
 * first AbsorptionAt call after construction or after any setter of this class. They are then
 * served from the array until the next change.
 */
namespace s3
{
    public class CachedAtmosphere : IAtmosphereData
    {
        private IAtmosphere atmosphere;
        private SampledScale scale;
        private double[] absorption;
        private bool dirty;

        /// <summary>
        /// Kept private so every instance has an atmosphere and a scale.
        /// </summary>
        private CachedAtmosphere()
        {
        }

        public CachedAtmosphere(IAtmosphere atmosphere, SampledScale scale)
        {
            this.atmosphere = atmosphere;
            this.scale = scale;
            absorption = new double[this.scale.BandCount];
            dirty = true;
        }

        private void Recalculate()
        {
            for (int band = 0; band < absorption.Length; band++)
            {
                // Each band's absorption comes from the atmosphere at the frequency returned by
                // scale.FrequencyOfBand(band).
                absorption[band] = atmosphere.ComputeAbsorption(scale.FrequencyOfBand(band));
            }
            dirty = false;
        }

        public double Temperature
        {
            get
            {
                return atmosphere.Temperature;
            }
            set
            {
                atmosphere.Temperature = value;
                // Only the setters of this class mark the cache stale; changes made directly on
                // the wrapped atmosphere object are not picked up until one of them runs.
                dirty = true;
            }
        }

        public double Humidity
        {
            get
            {
                return atmosphere.Humidity;
            }
            set
            {
                atmosphere.Humidity = value;
                dirty = true;
            }
        }

        public double Pressure
        {
            get
            {
                return atmosphere.Pressure;
            }
            set
            {
                atmosphere.Pressure = value;
                dirty = true;
            }
        }

        public double AbsorptionAt(int band)
        {
            if (dirty)
            {
                Recalculate();
            }
            // band must lie between 0 and scale.BandCount - 1, the array length fixed at
            // construction.
            return absorption[band];
        }
    }
}
