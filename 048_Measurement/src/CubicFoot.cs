/*
 * Three foot components, giving factor 0.3048³ and symbol fixed as "ft³".
 */
namespace Measurement {
    public class CubicFoot : ThreeUnitProduct<Foot, Foot, Foot> {
        public override string Symbol => "ft³";
    }
}
