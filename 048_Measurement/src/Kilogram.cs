/*
 * Kilo prefix on Gram: 1000 × 0.001 gives factor 1 and symbol "kg".
 */
namespace Measurement {
    public class Kilogram : PrefixedUnit<KiloPrefix, Gram> { }
}
