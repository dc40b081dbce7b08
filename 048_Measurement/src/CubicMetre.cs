/*
 * Three metre components, giving factor 1 and built symbol "m³".
 */
namespace Measurement {
    public class CubicMetre : ThreeUnitProduct<Metre, Metre, Metre> { }
}
