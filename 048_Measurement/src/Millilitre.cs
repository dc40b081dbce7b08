/*
 * Milli prefix on Litre, giving factor 0.000001 and symbol "ml".
 */
namespace Measurement {
    public class Millilitre : PrefixedUnit<MilliPrefix, Litre> { }
}
