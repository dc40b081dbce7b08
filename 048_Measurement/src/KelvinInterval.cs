/*
 * Temperature difference unit "ΔK" with SI factor 1.
 */
namespace Measurement {
    public class KelvinInterval : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "ΔK";
    }
}
