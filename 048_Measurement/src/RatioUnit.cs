/*
 * Unit that divides one compound unit by another, computing its symbol and factor once at
 * construction.
 */
namespace Measurement {
    public class RatioUnit<TNumerator, TDenominator> : Unit where TNumerator : CompoundUnit, new() where TDenominator : CompoundUnit, new()
    {
        readonly string symbol;
        readonly double factor;

        public RatioUnit()
        {
            CompoundUnit m1 = new TNumerator();
            CompoundUnit m2 = new TDenominator();

            symbol = m1.Symbol + "/" + m2.Symbol;
            // Example: KilometresPerHour gives 1000 / 3600 ≈ 0.2778 and symbol "km/h".
            factor = m1.ToSi(1d) / m2.ToSi(1d);
        }

        protected override double ToSiFactor => factor;

        public override string Symbol => symbol;
    }
}
