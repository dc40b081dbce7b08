/*
 * Velocity unit: Foot divided by SecondUnit, combined by RatioUnit.
 */
namespace Measurement {
    public class FeetPerSecond : RatioUnit<SingleUnitProduct<Foot>, SingleUnitProduct<SecondUnit>> { }
}
