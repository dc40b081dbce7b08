/*
 * Kelvin over Metre, giving factor 1 and symbol "K/m".
 */
namespace Measurement {
    public class KelvinPerMetre : RatioUnit<SingleUnitProduct<Kelvin>, SingleUnitProduct<Metre>> { }
}
