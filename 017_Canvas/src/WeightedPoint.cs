/*
 * Holds a point with a double weight in readonly fields set by the constructor. IRoute exposes its
 * waypoints as a sequence of these, and the weight is stored without validation.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public class WeightedPoint
    {
        private readonly Vector point;
        private readonly double weight;
        public WeightedPoint(
            Vector point,
            double weight
        )
        {
            this.point = point;
            this.weight = weight;
        }
        public Vector Point
        {
            get
            {
                return this.point;
            }
        }
        public double Weight
        {
            get
            {
                return this.weight;
            }
        }
    }
}
