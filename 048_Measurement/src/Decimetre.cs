/*
 * Deci prefix on Metre, giving factor 0.1 and symbol "dm".
 */
namespace Measurement {
    public class Decimetre : PrefixedUnit<DeciPrefix, Metre> { }
}
