/*
 * Temperature unit "K" on the SI scale itself, so its factor is 1.
 */
namespace Measurement {
    /// <summary>
    /// Kelvin.
    /// </summary>
    public class Kelvin : Unit
    {
        protected override double ToSiFactor => 1;

        public override string Symbol => "K";
    }
}
