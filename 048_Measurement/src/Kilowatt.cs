/*
 * Kilo prefix on WattUnit: its factor times 1000, with symbol prefixed "k".
 */
namespace Measurement {
    public class Kilowatt : PrefixedUnit<KiloPrefix, WattUnit> { }
}
