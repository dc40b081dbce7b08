/*
 * Angle unit "°" whose SI factor converts degrees into radians.
 */
namespace Measurement {
    public class Degree : Unit
    {
        protected override double ToSiFactor => 0.017453292519943295;

        public override string Symbol => "°";
    }
}
