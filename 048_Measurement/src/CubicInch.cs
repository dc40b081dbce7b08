/*
 * Three inch components, giving factor 0.0254³ and symbol fixed as "in³".
 */
namespace Measurement {
    public class CubicInch : ThreeUnitProduct<Inch, Inch, Inch> {
        public override string Symbol => "in³";
    }
}
