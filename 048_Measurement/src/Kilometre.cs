/*
 * Kilo prefix on Metre, giving factor 1000 and symbol "km".
 */
namespace Measurement {
    public class Kilometre : PrefixedUnit<KiloPrefix, Metre> { }
}
