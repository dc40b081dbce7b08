/*
 * Milli prefix with symbol "m" that scales base values by 1/1000.
 */
namespace Measurement {
    public class MilliPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1d / 1000;

        internal override string PrefixSymbol => "m";
    }
}
