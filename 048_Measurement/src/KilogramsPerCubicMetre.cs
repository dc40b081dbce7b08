/*
 * Same composition as KilogramPerCubicMetreRatio: factor 1 and symbol "kg/m³".
 */
namespace Measurement {
    public class KilogramsPerCubicMetre : RatioUnit<SingleUnitProduct<Kilogram>, ThreeUnitProduct<Metre, Metre, Metre>> { }
}
