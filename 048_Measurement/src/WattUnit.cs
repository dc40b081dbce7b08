/*
 * A unit with symbol W whose SI conversion factor is 1.
 */
namespace Measurement {
  public class WattUnit : Unit {
    protected override double ToSiFactor => 1;
    public override string Symbol => "W";
  }
}
