/*
 * Nano prefix with symbol "n" that scales base values by one billionth.
 */
namespace Measurement {
    public class NanoPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1d / (1000 * 1000 * 1000);

        internal override string PrefixSymbol => "n";
    }
}
