/*
 * Centi prefix with symbol "c" that scales base values by 1/100.
 */
namespace Measurement {
    /// <summary>
    /// Centi prefix.
    /// </summary>
    public class CentiPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1d / 100;

        internal override string PrefixSymbol => "c";
    }
}
