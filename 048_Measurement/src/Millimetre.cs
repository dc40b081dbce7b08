/*
 * Milli prefix on Metre, giving factor 0.001 and symbol "mm".
 */
namespace Measurement {
    public class Millimetre : PrefixedUnit<MilliPrefix, Metre> { }
}
