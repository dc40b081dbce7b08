namespace Measurement {
    /// <summary>
    /// Fahrenheit interval times second, divided by foot.
    /// </summary>
    public class FahrenheitSecondPerFoot : RatioUnit<TwoUnitProduct<FahrenheitInterval, SecondUnit>, SingleUnitProduct<Foot>> { }
}
