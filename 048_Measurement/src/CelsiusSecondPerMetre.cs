namespace Measurement {
    /// <summary>
    /// Celsius interval times second, divided by metre; the factor is 1.
    /// </summary>
    public class CelsiusSecondPerMetre : RatioUnit<TwoUnitProduct<CelsiusInterval, SecondUnit>, SingleUnitProduct<Metre>> { }
}
