/*
 * Couples a location with a Dimensions size. The constructor sets both once through private
 * setters and stores a null size without any check.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public class Placement
    {
        private Vector location;
        private Dimensions size;
        public Placement(Vector location, Dimensions size)
        {
            this.Location = location;
            this.Size = size;
        }
        public Vector Location { get { return this.location; } private set { this.location = value; } }
        public Dimensions Size { get { return this.size; } private set { this.size = value; } }
    }
}
