/*
 * Hecto prefix on Litre, giving factor 100 × 0.001 = 0.1 and symbol "hl".
 */
namespace Measurement {
    public class Hectolitre : PrefixedUnit<HectoPrefix, Litre> { }
}
