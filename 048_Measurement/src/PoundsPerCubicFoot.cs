/*
 * Pound over three feet, with the built symbol replaced by "pcf".
 */
namespace Measurement {
    public class PoundsPerCubicFoot : RatioUnit<SingleUnitProduct<Pound>, ThreeUnitProduct<Foot, Foot, Foot>>
    {
        public override string Symbol => "pcf";
    }
}
