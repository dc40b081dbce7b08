using System.Drawing;

namespace Geometry
{
    /// <summary>
    /// Orders points by X, then by Y: points found along one line come out in their order along it
    /// (the outline clipping pairs them into entry and exit points).
    /// </summary>
    public static class PointOrdering
    {
        public static int Compare(PointF first, PointF second)
        {
            int byX = first.X.CompareTo(second.X);
            return byX != 0 ? byX : first.Y.CompareTo(second.Y);
        }
    }
}
