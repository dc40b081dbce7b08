/*
 * Kelvin times SecondUnit, divided by Metre, combined by RatioUnit.
 */
namespace Measurement {
    public class KelvinSecondPerMetre : RatioUnit<TwoUnitProduct<Kelvin, SecondUnit>, SingleUnitProduct<Metre>> { }
}
