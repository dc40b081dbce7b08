/*
 * Deci prefix with symbol "d" that scales base values by 1/10.
 */
namespace Measurement {
    /// <summary>
    /// Deci prefix.
    /// </summary>
    public class DeciPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1d / 10;

        internal override string PrefixSymbol => "d";
    }
}
