/*
 * Two feet, giving factor 0.3048² and symbol fixed as "ft²".
 */
namespace Measurement {
    public class SquareFoot : TwoUnitProduct<Foot, Foot> {
        public override string Symbol => "ft²";
    }
}
