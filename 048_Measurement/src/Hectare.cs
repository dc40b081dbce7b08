/*
 * Two hectometre components, giving factor 100 × 100 = 10000 and symbol "ha".
 */
namespace Measurement {
    public class Hectare : TwoUnitProduct<Hectometre, Hectometre>
    {
        public override string Symbol => "ha";
    }
}
