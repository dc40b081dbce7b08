/*
 * A PrefixedUnit built from MilliPrefix over Gram, adding no members.
 */
namespace Measurement {
  public class MeasureDictionary : PrefixedUnit<MilliPrefix, Gram> {

  }
}
