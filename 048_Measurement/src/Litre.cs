/*
 * Volume unit "l" with SI factor 0.001 cubic metres.
 */
namespace Measurement {
    public class Litre : Unit
    {
        protected override double ToSiFactor => 0.001;

        public override string Symbol => "l";
    }
}
