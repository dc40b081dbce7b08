/*
 * Time unit "h" with SI factor 3600 seconds.
 */
namespace Measurement {
    public class Hour : Unit
    {
        protected override double ToSiFactor => 3600;

        public override string Symbol => "h";
    }
}
