namespace Measurement {
    /// <summary>
    /// Ounce.
    /// </summary>
    public class Ounce : Unit
    {
        /// <summary>
        /// One ounce, expressed in kilograms.
        /// </summary>
        protected override double ToSiFactor => 0.028349523125;

        public override string Symbol => "oz";
    }
}
