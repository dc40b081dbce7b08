using Math2;
using Shapes;

namespace App.Rendering
{
    /// <summary>
    /// Drags a hit area so that it follows the pointer. Begin must be called before Update.
    /// </summary>
    public class PolygonTracker
    {
        private readonly Reachability area;
        private Vector start;
        private Vector origin;

        public PolygonTracker(Reachability area)
        {
            this.area = area;
        }

        public void Begin(Vector position)
        {
            start = position;
            // Stores the area's current origin in scene space, taken by transforming the zero
            // vector.
            origin = area.TransformPoint(Vector.Zero);
        }

        public void Update(Vector position)
        {
            // The new offset is the origin at the last update plus the pointer's travel since the
            // last update (or Begin). For example, with origin (10,10), start (0,0) and position
            // (5,0), the offset becomes (15,10).
            area.Transform.Offset = origin - start + position;
            // The origin and start are taken again after each move, so the next Update builds on
            // this step's result rather than on the position at Begin.
            origin = area.TransformPoint(Vector.Zero);
            start = position;
        }
    }
}
