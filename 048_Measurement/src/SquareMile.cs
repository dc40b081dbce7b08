/*
 * Two miles, giving factor 1609.344² and symbol fixed as "mi²".
 */
namespace Measurement {
    public class SquareMile : TwoUnitProduct<Mile, Mile> {
        public override string Symbol => "mi²";
    }
}
