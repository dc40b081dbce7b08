/*
 * Unit formed from a prefix and a base unit, both created once in the constructor to fix the
 * factor and symbol.
 */
namespace Measurement {
    public class PrefixedUnit<TPrefix, TUnit> : Unit where TPrefix : UnitPrefix, new() where TUnit : Unit, new()
    {
        readonly double factor;
        readonly string symbol;

        public PrefixedUnit()
        {
            TPrefix unityClass = new TPrefix();
            TUnit siClass = new TUnit();

            // Example: Kilogram gives 0.001 × 1000 = 1 and symbol "k" + "g" = "kg".
            factor = siClass.ToSi(1d) * unityClass.ToBase(1d);
            symbol = unityClass.PrefixSymbol + siClass.Symbol;
        }

        protected override double ToSiFactor => factor;

        public override string Symbol => symbol;
    }
}
