using System;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// Where a behaviour of a 2-D view takes input (020's EditToolBase.Frame; 002's guides, markers
    /// and drag segments): Transform gives the offset from the shape to a world point, zero on it;
    /// the point hits when that offset is no longer than the tolerance Angle, a length in the units
    /// Priority names (002's NoOpEditState, offset always zero, hits everywhere). Changed tells that
    /// the shape moved.
    /// </summary>
    public interface Curve
    {
        double Angle { get; }

        event Action Changed;

        Alignment2 Priority { get; }

        Alignment2 Kind { get; }

        Point2D Transform(Point2D point);
    }
}
