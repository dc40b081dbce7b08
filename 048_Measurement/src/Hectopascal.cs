/*
 * Hecto prefix on Pascal, giving factor 100 and symbol "hPa".
 */
namespace Measurement {
    public class Hectopascal : PrefixedUnit<HectoPrefix, Pascal> { }
}
