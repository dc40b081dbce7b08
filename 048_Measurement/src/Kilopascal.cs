/*
 * Kilo prefix on Pascal, giving factor 1000 and symbol "kPa".
 */
namespace Measurement {
    public class Kilopascal : PrefixedUnit<KiloPrefix, Pascal> { }
}
