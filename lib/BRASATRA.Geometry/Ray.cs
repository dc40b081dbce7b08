using Vector3 = Geometry.Vector3;

namespace BRASATRA.Geometry
{
    /// <summary>
    /// A half-line from an origin along a direction, as 035's ray generators emit it.
    /// </summary>
    public class Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            Origin = origin;
            Direction = direction;
        }

        public Vector3 Origin { get; }

        public Vector3 Direction { get; }
    }
}
