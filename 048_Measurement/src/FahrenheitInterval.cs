/*
 * Fahrenheit difference unit "Δ°F" with SI factor 5/9.
 */
namespace Measurement {
    public class FahrenheitInterval : Unit
    {
        protected override double ToSiFactor => 0.5555555555555556;

        public override string Symbol => "Δ°F";
    }
}
