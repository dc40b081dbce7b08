namespace Measurement {
    /// <summary>
    /// Pounds per square inch.
    /// </summary>
    public class Psi : RatioUnit<SingleUnitProduct<PoundForce>, TwoUnitProduct<Inch, Inch>>
    {
        /// <summary>
        /// Pound-force per square inch, about 6894.76 Pa.
        /// </summary>
        public override string Symbol => "psi";
    }
}
