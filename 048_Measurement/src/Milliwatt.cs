/*
 * Milli prefix on WattUnit: its factor divided by 1000.
 */
namespace Measurement {
    public class Milliwatt : PrefixedUnit<MilliPrefix, WattUnit> { }
}
