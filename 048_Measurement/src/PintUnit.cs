/*
 * A unit with symbol p that is multiplied by 0.0004731765 to reach SI.
 */
namespace Measurement {
  public class PintUnit : Unit {
    protected override double ToSiFactor => 0.0004731765;
    public override string Symbol => "p";
  }
}
