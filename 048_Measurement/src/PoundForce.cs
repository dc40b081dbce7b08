/*
 * Force unit with symbol "lb" and SI factor 4.4482216152605.
 */
namespace Measurement {
    public class PoundForce : Unit
    {
        protected override double ToSiFactor => 4.44822161526050d;

        public override string Symbol => "lb";
    }
}
