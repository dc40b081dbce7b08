/*
 * Kilo prefix with symbol "k" that multiplies base values by 1000.
 */
namespace Measurement {
    public class KiloPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1000d;

        internal override string PrefixSymbol => "k";
    }
}
