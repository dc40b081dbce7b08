/*
 * Celsius difference unit with symbol "Δ°C" and SI factor 1.
 */
namespace Measurement {
    public class CelsiusInterval : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "Δ°C";
    }
}
