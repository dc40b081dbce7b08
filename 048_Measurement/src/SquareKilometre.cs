/*
 * Two kilometres, giving factor 1 000 000 and built symbol "km²".
 */
namespace Measurement {
    public class SquareKilometre : TwoUnitProduct<Kilometre, Kilometre> { }
}
