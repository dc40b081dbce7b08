/*
 * Length unit "in" with SI factor 0.0254 metres.
 */
namespace Measurement {
    public class Inch : Unit
    {
        protected override double ToSiFactor => 0.0254;

        public override string Symbol => "in";
    }
}
