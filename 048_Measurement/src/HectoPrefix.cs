/*
 * Hecto prefix with symbol "h" that multiplies base values by 100.
 */
namespace Measurement {
    public class HectoPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 10 * 10d;

        internal override string PrefixSymbol => "h";
    }
}
