/*
 * Three centimetre components, giving factor 0.000001 and built symbol "cm³".
 */
namespace Measurement {
    public class CubicCentimetre : ThreeUnitProduct<Centimetre, Centimetre, Centimetre> { }
}
