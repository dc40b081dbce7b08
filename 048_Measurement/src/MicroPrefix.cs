/*
 * Micro prefix with symbol "µ" that scales base values by one millionth.
 */
namespace Measurement {
    public class MicroPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1d / (1000 * 1000);

        internal override string PrefixSymbol => "µ";
    }
}
