using S4.Core;

namespace Geometry
{
    /// <summary>
    /// The straight segment from <see cref="Start"/> to <see cref="End"/> in space (a loudspeaker's
    /// cell, a zone edge, a vertical probe ray); <see cref="Interval"/> is its plane counterpart.
    /// </summary>
    public class Body
    {
        public Body(S4.Core.Point3D start, S4.Core.Point3D end)
        {
            Start = start;
            End = end;
        }

        public S4.Core.Point3D Start { get; }

        public S4.Core.Point3D End { get; }
    }
}
