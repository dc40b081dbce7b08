using System;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// A circle around a point where a behaviour takes input (002's drag tools put it on the item
    /// they drag): the offset of a world point from the circle, zero inside it.
    /// </summary>
    public class PointMarker : Curve
    {
        private Point2D position;

        public PointMarker(Point2D position, double radius, Alignment2 priority, double angle, Alignment2 kind)
        {
            this.position = position;
            Radius = radius;
            Priority = priority;
            Angle = angle;
            Kind = kind;
        }

        public Point2D Position
        {
            get { return position; }
            set { position = value; EventRaiser.Raise(Changed); }
        }

        public double Radius { get; }

        public double Angle { get; }

        public Alignment2 Priority { get; }

        public Alignment2 Kind { get; }

        public event Action Changed;

        public Point2D Transform(Point2D point)
        {
            Point2D offset = point - position;
            double length = offset.Length;
            return length <= Radius ? Point2D.Zero() : offset * ((length - Radius) / length);
        }
    }
}
