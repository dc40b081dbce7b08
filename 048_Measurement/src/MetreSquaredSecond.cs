/*
 * Product of two metres and SecondUnit, where the metres build as "m²".
 */
namespace Measurement {
    public class MetreSquaredSecond : ThreeUnitProduct<Metre, Metre, SecondUnit> { }
}
