/*
 * Volume unit with symbol "p" and SI factor 0.00056826125 cubic metres.
 */
namespace Measurement {
    public class Pint : Unit
    {
        protected override double ToSiFactor => 0.00056826125;

        public override string Symbol => "p";
    }
}
