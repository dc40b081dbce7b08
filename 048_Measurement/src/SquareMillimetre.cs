/*
 * Two millimetres, giving factor 0.000001 and built symbol "mm²".
 */
namespace Measurement {
    public class SquareMillimetre : TwoUnitProduct<Millimetre, Millimetre> { }
}
