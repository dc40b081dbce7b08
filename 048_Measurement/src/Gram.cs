/*
 * Mass unit "g" with SI factor 0.001, so Kilogram comes out as 1.
 */
namespace Measurement {
    /// <summary>
    /// gram.
    /// </summary>
    public class Gram : Unit
    {
        protected override double ToSiFactor => 0.001;

        public override string Symbol => "g";
    }
}
