/*
 * Stores an index and a position. Two waypoints are equal when their indexes match and their
 * positions lie within a small tolerance of each other.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public class Waypoint
    {
        private const double Tolerance = 1E-10;
        private ulong index;
        private Vector position;
        public Waypoint(
            ulong index,
            Vector position
        )
        {
            this.Index = index;
            this.Position = position;
        }
        public ulong Index
        {
            get
            {
                return this.index;
            }
            private set
            {
                this.index = value;
            }
        }
        public Vector Position
        {
            get
            {
                return this.position;
            }
            private set
            {
                this.position = value;
            }
        }
        public override bool Equals(object obj)
        {
            // The as-cast gives null for a null argument or any non-Waypoint, and both cases
            // return false.
            var other = obj as Waypoint;
            if (other == null)
            {
                return false;
            }
            // The index is compared first, so positions are subtracted only for waypoints that
            // share an index.
            if (this.Index == other.Index)
            {
                Vector difference = this.Position - other.Position;
                // Requires the sdyk member of the position difference to be strictly below 1E-10.
                return (difference.sdyk < Waypoint.Tolerance);
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Every waypoint gets the same hash, which stays consistent with the tolerance-based
            // Equals, so hash collections fall back to Equals for each lookup.
            return 0;
        }
    }
}
