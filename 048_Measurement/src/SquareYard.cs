/*
 * Two YardUnit components, with symbol fixed as "yd²".
 */
namespace Measurement {
    public class SquareYard : TwoUnitProduct<YardUnit, YardUnit> {
        public override string Symbol => "yd²";
    }
}
