/*
 * Giga prefix on Pascal, giving factor 1e9 and symbol "GPa".
 */
namespace Measurement {
    public class Gigapascal : PrefixedUnit<GigaPrefix, Pascal> { }
}
