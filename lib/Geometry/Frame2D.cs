using System;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// Where a scene node stands in its parent: a shift (Offset) and a turn in radians (Angle); each set
    /// raises Changed (002 moves and turns its visuals through it, 022 turns texts by Angle).
    /// </summary>
    public class Frame2D : IMapping
    {
        private Point2D shift;

        private double angle;

        public Point2D Offset
        {
            get { return shift; }
            set { shift = value; Changed?.Invoke(); }
        }

        public double Angle
        {
            get { return angle; }
            set { angle = value; Changed?.Invoke(); }
        }

        public event Action Changed;

        public Point2D Map(Point2D point)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            return new Point2D(cos * point.X - sin * point.Y, sin * point.X + cos * point.Y) + shift;
        }

        public Point2D Unmap(Point2D point)
        {
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            Point2D p = point - shift;
            return new Point2D(cos * p.X + sin * p.Y, -sin * p.X + cos * p.Y);
        }
    }
}
