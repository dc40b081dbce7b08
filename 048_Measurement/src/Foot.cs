/*
 * Length unit "ft" with SI factor 0.3048 metres.
 */
namespace Measurement {
    /// <summary>
    /// Foot.
    /// </summary>
    public class Foot : Unit
    {
        protected override double ToSiFactor => 0.3048;

        public override string Symbol => "ft";
    }
}
