/*
 * Pairs the cached per-band air absorption of CachedAtmosphere with a speed of sound that follows
 * the temperature, and stores its state as four doubles. The speed is cached and recomputed lazily
 * whenever the wrapped atmosphere reports a different temperature, including changes made on that
 * atmosphere object directly.
 */
namespace s3
{
    public class AirMedium : CachedAtmosphere, IAirMedium, IAtmosphereData, IReadable, IWritable
    {
        private double soundSpeed;
        private double cachedTemperature;

        /// <summary>
        /// Speed of sound in m/s at the given temperature in °C.
        /// </summary>
        public static double ComputeSoundSpeed(double temperature)
        {
            // At 20 °C this gives 331.4 · (1 + 20 / 546.3) ≈ 343.5 m/s.
            return 331.4 * (1.0d + temperature / 546.3d);
        }

        public AirMedium(IAtmosphere atmosphere, SampledScale scale) : base(atmosphere, scale)
        {
            cachedTemperature = atmosphere.Temperature;
            soundSpeed = ComputeSoundSpeed(cachedTemperature);
        }

        public double SoundSpeed
        {
            get
            {
                // The value is recomputed when the temperature differs from cachedTemperature.
                if (cachedTemperature != base.Temperature)
                {
                    cachedTemperature = base.Temperature;
                    soundSpeed = ComputeSoundSpeed(cachedTemperature);
                }
                return soundSpeed;
            }
        }

        public int Read(IBinaryReader reader)
        {
            // Values are read in the order Temperature, Pressure, Humidity, followed by a fourth
            // value that is read and dropped, matching Write; each setter marks the absorption
            // cache stale.
            this.Temperature = reader.ReadDouble();
            this.Pressure = reader.ReadDouble();
            this.Humidity = reader.ReadDouble();
            reader.ReadDouble();
            return 0;
        }

        public void Write(IBinaryWriter writer)
        {
            writer.WriteDouble(this.Temperature);
            writer.WriteDouble(this.Pressure);
            writer.WriteDouble(this.Humidity);
            // The fourth value is the speed of sound, which Read skips because it follows from the
            // temperature.
            writer.WriteDouble(this.SoundSpeed);
        }
    }
}
