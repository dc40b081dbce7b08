namespace Measurement {
    /// <summary>
    /// Ounce.
    /// </summary>
    public class Ounce : Unit
    {
        /// <summary>
        /// One ounce, expressed in grams.
        /// </summary>
        protected override double ToSiFactor => 28.349523125;

        public override string Symbol2 => "oz";
    }
}
