namespace Measurement {
    /// <summary>
    /// Celsius times second, divided by metre.
    /// </summary>
    public class CelsiusSecondPerMetre : RatioUnit<TwoUnitProduct<Celsius, SecondUnit>, SingleUnitProduct<Metre>> { }
}
