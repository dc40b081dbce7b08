/*
 * Two metres, giving factor 1 and built symbol "m²".
 */
namespace Measurement {
    public class SquareMetre : TwoUnitProduct<Metre, Metre> { }
}
