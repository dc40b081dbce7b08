/*
 * Pressure unit "Pa" with SI factor 1.
 */
namespace Measurement {
    public class Pascal : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "Pa";
    }
}
