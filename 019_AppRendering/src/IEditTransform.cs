namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using s4dtg;
    using System;

    #endregion

    /// <summary>
    /// Where a target takes input (a hit zone): Transform gives the offset of a point, in the unit
    /// Priority names, from the zone, zero on it; the offset, turned into the unit Kind names, hits
    /// when it is no longer than the tolerance Angle. Changed tells that the zone changed.
    /// </summary>
    public interface Curve
    {
        Double Angle { get; }

        Alignment2 Priority { get; }

        Alignment2 Kind { get; }

        event Action Changed;
        Point2D Transform(Point2D point);
    }
}
