/*
 * Volume unit "gal" with SI factor 0.003785411784 cubic metres.
 */
namespace Measurement {
    public class Gallon : Unit
    {
        protected override double ToSiFactor => 0.003785411784;

        public override string Symbol => "gal";
    }
}
