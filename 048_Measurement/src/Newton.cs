/*
 * Force unit "N" with SI factor 1.
 */
namespace Measurement {
    public class Newton : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "N";
    }
}
