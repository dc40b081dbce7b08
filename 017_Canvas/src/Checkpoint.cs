/*
 * Records a location with an integer index. Both setters are private, so the values the
 * constructor assigns through the properties cannot change afterwards.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public class Checkpoint
    {
        private int index;
        private Vector location;
        public Checkpoint(Vector location, int index)
        {
            this.Index = index;
            this.Location = location;
        }
        public int Index { get { return this.index; } private set { this.index = value; } }
        public Vector Location { get { return this.location; } private set { this.location = value; } }
    }
}
