/*
 * A RatioUnit of WattUnit over Metre times Metre, with one shared instance exposed as Instance.
 */
namespace Measurement {
  public class NullUnit : RatioUnit<SingleUnitProduct<WattUnit>, TwoUnitProduct<Metre, Metre>> {

    private static readonly Unit instance = new NullUnit();

    public static Unit Instance => instance;
  }
}
