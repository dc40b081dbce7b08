/*
 * Mega prefix with symbol "M" that multiplies base values by 1 000 000.
 */
namespace Measurement {
    public class MegaPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1000 * 1000d;

        internal override string PrefixSymbol => "M";
    }
}
