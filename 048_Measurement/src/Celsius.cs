/*
 * Celsius temperature unit whose SI conversion is a shift by 273.15 rather than a scale, so ToSi
 * and FromSi are overridden and the plain SI factor throws NotSupportedException.
 */
namespace Measurement {
    /// <summary>
    /// Celsius. 
    /// </summary>
    public class Celsius : Unit
    {
        private const double KelvinOffset = 273.15;

        protected override double ToSiFactor => throw new System.NotSupportedException();

        public override string Symbol => "°C";

        public override double ToSi(double value)
        {
            // Example: 20 °C becomes 293.15, and FromSi turns 293.15 back into 20.
            return value + KelvinOffset;
        }

        public override double FromSi(double value)
        {
            return value - KelvinOffset;
        }

        public override double ToSiPrefixed(double value)
        {
            if (Mode == PrefixMode.Auto)
                return base.ToSiPrefixed(value) - KelvinOffset;
            return Power;
        }

        public override double ToSiPrefixedAlt(double value)
        {
            if (Mode == PrefixMode.Auto)
                return base.ToSiPrefixedAlt(value) - KelvinOffset;
            return Power;
        }
    }
}
