/*
 * Reads and edits a segment's length and direction in the XY plane, from StartPoint to EndPoint.
 * Both setters keep StartPoint fixed and move only EndPoint.
 */
using System;

namespace Licensing
{
    public static class LineSegmentExtensions
    {
        /// <summary>
        /// Euclidean length. Example: start (1,1) and end (4,5) give a length of 5.
        /// </summary>
        public static double GetLength(this IEditableItem item)
        {
            var relativeDifferenceXInMetres = item.EndPoint.X - item.StartPoint.X;
            var relativeDifferenceYInMetres = item.EndPoint.Y - item.StartPoint.Y;

            return Math.Sqrt(relativeDifferenceXInMetres * relativeDifferenceXInMetres + relativeDifferenceYInMetres * relativeDifferenceYInMetres);
        }

        public static void SetLength(this IEditableItem item, double newLength)
        {
            var oldLength = item.GetLength();
            // A zero-length segment gives an infinite or NaN ratio here, which then becomes the
            // new end coordinates.
            var ratio = newLength / oldLength;

            // Scales the direction vector about the start. Example: start (0,0), end (3,4), new
            // length 10 gives ratio 2 and an end of (6,8).
            var newEndX = item.StartPoint.X + (item.EndPoint.X - item.StartPoint.X) * ratio;
            var newEndY = item.StartPoint.Y + (item.EndPoint.Y - item.StartPoint.Y) * ratio;

            item.EndPoint = new s4co.Point2D(newEndX, newEndY);
        }

        public static double GetAngle(this IEditableItem item)
        {
            var relativeDifferenceXInMetres = item.EndPoint.X - item.StartPoint.X;
            var relativeDifferenceYInMetres = item.EndPoint.Y - item.StartPoint.Y;

            // The angle of the start-to-end vector, as computed by GeometryMath.PositiveAngle.
            return Paths.GeometryMath.PositiveAngle(relativeDifferenceXInMetres, relativeDifferenceYInMetres);
        }

        public static void SetAngle(this IEditableItem item, double newAngle)
        {
            // Keeps EndPoint.X and sets Y so the slope equals tan(newAngle), so the length
            // generally changes. Example: start (0,0), end (2,5) at angle π/4 gives end (2,2). A
            // zero X difference leaves Y equal to StartPoint.Y.
            double yNew = ((item.EndPoint.X - item.StartPoint.X) * Math.Sin(newAngle) / Math.Cos(newAngle)) + item.StartPoint.Y;
            item.EndPoint = new s4co.Point2D(item.EndPoint.X, yNew);
        }
    }
}
