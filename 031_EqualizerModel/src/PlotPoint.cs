/*
 * A mutable two-dimensional point with an optional label, plus arithmetic operators that each
 * return a new point and leave their operands unchanged. The label is set only through the
 * three-argument constructor or the property. Clone, CopyTo, CopyFrom and every operator carry X
 * and Y alone, so their results come back unlabeled and copying keeps the target's existing label.
 */
using System.Numerics;

namespace Equalizer.Model
{
    public class PlotPoint
    {
        string _Label;
        double _X;
        double _Y;

        public PlotPoint(double x, double y)
        {
            _X = x;
            _Y = y;
        }

        public PlotPoint(double x, double y, string label)
            : this(x, y)
        {
            _Label = label;
        }

        public PlotPoint()
            : this(0, 0)
        { }
        
        public double X
        {
            get { return _X; }
            set { _X = value; }
        }

        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        /// <summary>
        /// Returns a new point with the same coordinates and no label.
        /// </summary>
        public PlotPoint Clone()
        {
            return new PlotPoint(_X, _Y);
        }

        public void CopyTo(PlotPoint p)
        {
            p.X = _X;
            p.Y = _Y;
        }

        public void CopyFrom(PlotPoint p)
        {
            _X = p.X;
            _Y = p.Y;
        }

        /// <summary>
        /// Formats both coordinates with two decimals in the current culture, such as "X=1.50,
        /// Y=-2.00". The label is left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("X={0:F2}, Y={1:F2}", X, Y);
        }

        /// <summary>
        /// Scales both coordinates, so (2, 3) * 0.5 gives (1, 1.5).
        /// </summary>
        public static PlotPoint operator *(PlotPoint p, double f)
        {
            return new PlotPoint(p.X * f, p.Y * f);
        }

        public static PlotPoint operator +(PlotPoint p1, PlotPoint p2)
        {
            return new PlotPoint(p1.X + p2.X, p1.Y + p2.Y);
        }

        /// <summary>
        /// Division by zero follows double arithmetic and yields infinities or NaN rather than an
        /// exception, so (1, 0) / 0 gives (Infinity, NaN).
        /// </summary>
        public static PlotPoint operator /(PlotPoint p, double f)
        {
            return new PlotPoint(p.X / f, p.Y / f);
        }

        public static PlotPoint operator -(PlotPoint p1, PlotPoint p2)
        {
            return new PlotPoint(p1.X - p2.X, p1.Y - p2.Y);
        }
    }
}
