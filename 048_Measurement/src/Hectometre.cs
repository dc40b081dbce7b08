/*
 * Hecto prefix on Metre, giving factor 100 and symbol "hm".
 */
namespace Measurement {
    public class Hectometre : PrefixedUnit<HectoPrefix, Metre> { }
}
