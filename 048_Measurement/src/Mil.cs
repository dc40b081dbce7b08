/*
 * Length unit "mil" with SI factor 2.54e-5 metres, one thousandth of an inch.
 */
namespace Measurement {
    public class Mil : Unit
    {
        protected override double ToSiFactor => 2.54e-5;

        public override string Symbol => "mil";
    }
}
