/*
 * Two centimetres, giving factor 0.0001 and built symbol "cm²".
 */
namespace Measurement {
    public class SquareCentimetre : TwoUnitProduct<Centimetre, Centimetre> { }
}
