/*
 * Metre over SecondUnit, combined by RatioUnit into one speed factor.
 */
namespace Measurement {
    public class MetrePerSecondQuotient : RatioUnit<SingleUnitProduct<Metre>, SingleUnitProduct<SecondUnit>> { }
}
