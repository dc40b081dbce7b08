/*
 * Same composition as MetrePerSecondQuotient: Metre over SecondUnit.
 */
namespace Measurement {
    public class MetresPerSecond : RatioUnit<SingleUnitProduct<Metre>, SingleUnitProduct<SecondUnit>> { }
}
