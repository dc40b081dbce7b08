/*
 * A unit with symbol yd that is multiplied by 0.9144 to reach SI.
 */
namespace Measurement {
  public class YardUnit : Unit {
    protected override double ToSiFactor => 0.9144;
    public override string Symbol => "yd";
  }
}
