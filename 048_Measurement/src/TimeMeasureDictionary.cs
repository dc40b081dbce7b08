/*
 * A PrefixedUnit built from MilliPrefix over SecondUnit, adding no members.
 */
namespace Measurement {
  public class TimeMeasureDictionary : PrefixedUnit<MilliPrefix, SecondUnit> {

  }
}
