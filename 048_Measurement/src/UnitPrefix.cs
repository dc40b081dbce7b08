/*
 * Base for metric prefixes: ToBase multiplies by the prefix factor and FromBase divides by it.
 */
namespace Measurement {
    public abstract class UnitPrefix
    {
        protected abstract double ToBaseFactor { get; }
        internal abstract string PrefixSymbol { get; }

        internal double ToBase(double value)
        {
            // Example: the kilo prefix turns 5 into 5000, and FromBase turns it back.
            return value * ToBaseFactor;
        }

        internal double FromBase(double value)
        {
            return value / ToBaseFactor;
        }
    }
}
