/*
 * Mass unit "lb" with SI factor 0.4535970244035199.
 */
namespace Measurement {
    public class Pound : Unit
    {
        protected override double ToSiFactor => 0.4535970244035199;

        public override string Symbol => "lb";
    }
}
