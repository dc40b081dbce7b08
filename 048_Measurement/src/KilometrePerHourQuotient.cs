/*
 * Kilometre over Hour: factor 1000 / 3600 ≈ 0.2778 and symbol "km/h".
 */
namespace Measurement {
    public class KilometrePerHourQuotient : RatioUnit<SingleUnitProduct<Kilometre>, SingleUnitProduct<Hour>> { }
}
