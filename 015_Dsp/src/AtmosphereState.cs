/*
 * Holds temperature in °C, pressure in Pa and relative humidity, defaulting to 20 °C, 101300 Pa
 * and 60 percent, and computes air absorption from them at a given frequency. The static formula
 * adds a classical term to two molecular relaxation terms, one for oxygen and one for nitrogen.
 * The instance overload passes its own fields with a scale of 1.
 */
using System;

namespace s3
{
    public class AtmosphereState : IAtmosphere
    {
        private double temperature;
        private double humidity;
        private double pressure;

        /// <summary>
        /// Sound absorption in air from temperature in °C, pressure in Pa, relative humidity in percent and frequency in Hz, multiplied by the scale.
        /// </summary>
        public static double ComputeAbsorption(double scale, double temperature, double pressure, double humidity, double frequency)
        {
            double oxygenRelaxation, nitrogenRelaxation;
            double referencePressure = 101325.0d;
            double referenceTemperature = 293.15;
            // Converts to kelvin; 273.16 in the next line is the triple point of water, used for
            // the saturation vapour pressure ratio.
            temperature += 273.15;
            double absorption, oxygenTerm, nitrogenTerm, molarHumidity;
            double saturationRatio = System.Math.Pow(10, -6.8346 * System.Math.Pow(273.16 / temperature, 1.261) + 4.6151);
            // Turns relative humidity in percent into a molar concentration of water vapour,
            // scaled by the pressure relative to the reference pressure.
            molarHumidity = humidity * saturationRatio / (pressure / referencePressure);
            // Relaxation frequencies of oxygen and nitrogen in Hz; both grow with the water vapour
            // concentration.
            oxygenRelaxation = pressure / referencePressure * (24 + 4.04 * System.Math.Pow(10, 4) * molarHumidity * (0.02 + molarHumidity) / (0.391 + molarHumidity));
            nitrogenRelaxation = pressure / referencePressure * System.Math.Pow(temperature / referenceTemperature, -0.5) * (9 + 280 * molarHumidity * System.Math.Exp(-4.17 * (System.Math.Pow(temperature / referenceTemperature, -0.33333333) - 1)));
            oxygenTerm = 0.01275 * System.Math.Exp(-2239.1 / temperature) * System.Math.Pow(oxygenRelaxation + frequency * frequency / oxygenRelaxation, -1);
            nitrogenTerm = 0.1068 * System.Math.Exp(-3352d / temperature) * System.Math.Pow(nitrogenRelaxation + frequency * frequency / nitrogenRelaxation, -1);
            // 8.686 = 20 / ln 10 converts nepers to decibels. The first bracketed term is the
            // classical absorption, and the oxygen and nitrogen terms add the relaxation losses.
            absorption = 8.686 * frequency * frequency * (1.84 * System.Math.Pow(10, -11) * System.Math.Pow(pressure / referencePressure, -1) * System.Math.Pow(temperature / referenceTemperature, 0.5) + System.Math.Pow(temperature / referenceTemperature, -2.5) * (oxygenTerm + nitrogenTerm));
            return scale * absorption;
        }

        public AtmosphereState()
        {
            this.temperature = 20d;
            this.pressure = 101300.0d;
            this.humidity = 60d;
        }

        public double Temperature
        {
            get
            {
                return this.temperature;
            }
            set
            {
                this.temperature = value;
            }
        }

        public double Humidity
        {
            get
            {
                return this.humidity;
            }
            set
            {
                this.humidity = value;

            }
        }

        public double Pressure
        {
            get
            {
                return this.pressure;
            }
            set
            {
                this.pressure = value;
            }
        }


        /// <summary>
        /// Uses scale 1, so the result is the unscaled absorption for the current state.
        /// </summary>
        public double ComputeAbsorption(double frequency)
        {
            return ComputeAbsorption(1d, this.temperature, this.pressure, this.humidity, frequency);
        }
    }
}
