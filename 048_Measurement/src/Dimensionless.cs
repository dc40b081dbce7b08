/*
 * Plain number unit with SI factor 1 and no symbol text.
 */
namespace Measurement {
    public class Dimensionless : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => string.Empty;
    }
}
