/*
 * Three metres and SecondUnit, where the metres build as "m³".
 */
namespace Measurement {
    public class SecondCubicMetre : FourUnitProduct<Metre, Metre, SecondUnit, Metre> { }
}
