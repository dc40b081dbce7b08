/*
 * Length unit "m", the SI base, so its factor is 1.
 */
namespace Measurement {
    /// <summary>
    /// Meter.
    /// </summary>
    public class Metre : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "m";
    }
}
