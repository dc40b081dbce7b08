/*
 * Two inches, giving factor 0.0254² and symbol fixed as "in²".
 */
namespace Measurement {
    public class SquareInch : TwoUnitProduct<Inch, Inch> {
        public override string Symbol => "in²";
    }
}
