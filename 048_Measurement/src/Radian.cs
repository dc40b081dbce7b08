/*
 * Angle unit "rad" with SI factor 1.
 */
namespace Measurement {
    /// <summary>
    /// Radian.
    /// </summary>
    public class Radian : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "rad";
    }
}
