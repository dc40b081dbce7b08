using S4.Core;

namespace Geometry
{
    /// <summary>
    /// Axis-aligned 2-D box from its lower and upper corner (020's scene tree, 022's text measurer and
    /// bounds projector; 020 and 022 read the corners as nwfn/nwfo).
    /// </summary>
    public struct BoundingBox
    {
        public BoundingBox(Point2D min, Point2D max)
        {
            Min = min;
            Max = max;
        }

        public Point2D Min { get; }

        public Point2D Max { get; }
    }
}
