namespace Measurement {
    /// <summary>
    /// Fahrenheit divided by foot.
    /// </summary>
    public class FahrenheitPerFoot : RatioUnit<SingleUnitProduct<Fahrenheit>, SingleUnitProduct<Foot>> { }
}
