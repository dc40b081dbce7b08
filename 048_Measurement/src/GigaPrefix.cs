/*
 * Giga prefix with symbol "G" that scales base values by 1 000 000 000.
 */
namespace Measurement {
    /// <summary>
    /// Giga prefix.
    /// </summary>
    public class GigaPrefix : UnitPrefix
    {
        protected override double ToBaseFactor => 1000 * 1000 * 1000d;

        internal override string PrefixSymbol => "G";
    }
}
