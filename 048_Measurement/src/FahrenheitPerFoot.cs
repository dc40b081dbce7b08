namespace Measurement {
    /// <summary>
    /// Fahrenheit interval divided by foot.
    /// </summary>
    public class FahrenheitPerFoot : RatioUnit<SingleUnitProduct<FahrenheitInterval>, SingleUnitProduct<Foot>> { }
}
