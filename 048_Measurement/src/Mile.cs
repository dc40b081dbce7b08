/*
 * Length unit "mi" with SI factor 1609.344 metres.
 */
namespace Measurement {
    public class Mile : Unit
    {
        protected override double ToSiFactor => 1609.344;

        public override string Symbol => "mi";
    }
}
