/*
 * Immutable result of SoundSourceGeometry.TransformPoints for one input point. It holds the point
 * mapped back with its computed height, and the point's distance to the nearest triangle edge,
 * which is zero when the point lies inside a triangle. Both values are fixed at construction.
 */
using S4.Core;

namespace Licensing
{
    internal class PlacementResult
    {
        private double distance;
        private Point3D location;
        public PlacementResult(Point3D location, double distance)
        {
            this.Distance = distance;
            this.Location = location;
        }
        public double Distance
        {
            get
            {
                return this.distance;
            }
            private set
            {
                this.distance = value;
            }
        }
        public Point3D Location
        {
            get
            {
                return this.location;
            }
            private set
            {
                this.location = value;
            }
        }
    }
}
