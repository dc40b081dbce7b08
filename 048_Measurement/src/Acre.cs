/*
 * Area unit with symbol "acre" and SI factor 4046.8564224.
 */
namespace Measurement {
    /// <summary>
    /// Acre.
    /// </summary>
    public class Acre : Unit
    {
        protected override double ToSiFactor => 4046.8564224;

        public override string Symbol => "acre";
    }
}
