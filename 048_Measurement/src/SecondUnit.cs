/*
 * A unit with symbol s whose SI conversion factor is 1.
 */
namespace Measurement {
  public class SecondUnit : Unit {
    protected override double ToSiFactor => 1;
    public override string Symbol => "s";
  }
}
