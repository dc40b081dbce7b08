/*
 * A unit with symbol % whose value times 0.01 is the SI value, so 50 gives 0.5.
 */
namespace Measurement {
  public class PercentUnit : Unit {
    public override string Symbol => "%";
    protected override double ToSiFactor => 0.01;
  }
}
