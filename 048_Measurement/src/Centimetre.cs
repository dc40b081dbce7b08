/*
 * Centi prefix on Metre, giving factor 0.01 and symbol "cm".
 */
namespace Measurement {
    public class Centimetre : PrefixedUnit<CentiPrefix, Metre> { }
}
