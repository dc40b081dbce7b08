namespace Measurement {
    /// <summary>
    /// Fahrenheit times second, divided by foot.
    /// </summary>
    public class FahrenheitSecondPerFoot : RatioUnit<TwoUnitProduct<Fahrenheit, SecondUnit>, SingleUnitProduct<Foot>> { }
}
