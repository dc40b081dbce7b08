/*
 * Fahrenheit temperature unit converted by a shift of 459.67 and a scale of 1.8 rather than one
 * factor, so ToSi and FromSi are overridden and the plain SI factor throws NotSupportedException.
 */
namespace Measurement {
    /// <summary>
    /// Fahrenheit.
    /// </summary>
    public class Fahrenheit : Unit
    {
        private const string SymbolText = "°F";
        private const double ScaleFactor = 1.8;
        private const double RankineOffset = 459.67;

        protected override double ToSiFactor => throw new System.NotSupportedException();

        public override string Symbol => SymbolText;

        public override double ToSi(double value)
        {
            // Example: 32 °F gives (32 + 459.67) / 1.8 = 273.15, and FromSi maps 273.15 back to
            // 32.
            return (value + RankineOffset) / ScaleFactor;
        }

        public override double FromSi(double value)
        {
            return value * ScaleFactor - RankineOffset;
        }

        public override double ToSiPrefixed(double value)
        {
            if (Mode == PrefixMode.Auto)
                return base.ToSiPrefixed(value) - 255.37222222222223;
            return Power / ScaleFactor;
        }

        public override double ToSiPrefixedAlt(double value)
        {
            if (Mode == PrefixMode.Auto)
                return base.ToSiPrefixedAlt(value) - 255.37222222222223;
            return Power / ScaleFactor;
        }
    }
}
