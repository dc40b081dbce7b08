namespace s4dtd {
using System;
using System.Collections.Generic;
using S4.Core;
using s4dtg;

/// <summary>
/// Hit zone for a line segment: Transform returns the perpendicular offset from the segment's line, but
/// only for points whose projection falls between Start and End.
/// </summary>
public class SegmentMarker : Curve
{
    #region Attributes
    private Alignment2 startUnit;
    private Alignment2 kind;
    private double scale;
    private Point2D start;
    private Point2D end;
    private Point2D direction;
    private Action changed;
    #endregion

    #region Constructor
    public SegmentMarker(Point2D start, Point2D end, Alignment2 startUnit, double scale, Alignment2 kind)
    {
        this.startUnit = startUnit;
        this.kind = kind;
        this.scale = scale;
        this.start = start;
        this.end = end;
        // Direction is cached as a unit vector and must be recomputed whenever Start or End
        // changes. When Start equals End it depends on how Normalized handles a zero vector.
        direction = (this.end - this.start).Normalized();
    }
    #endregion

    #region Properties
    public Alignment2 Priority
    {
        get
        {
            return startUnit;
        }
        set
        {
            startUnit = value;
            EventRaiser.Raise(changed);
        }
    }
    public Alignment2 Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
            EventRaiser.Raise(changed);
        }
    }
    public double Angle
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
            EventRaiser.Raise(changed);
        }
    }
    #endregion

    public event Action Changed
    {
        add
        {
            Action current;
    
            Action previous;
            Action updated;
    
            current = changed;
            do
            {
                previous = current;
                updated = (Action)Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
            
            } while (current != previous);
        }
        remove
        {
            Action current;
    
            Action previous;
            Action updated;
    
            current = changed;
            do
            {
                previous = current;
                updated = (Action)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
            
            } while (current != previous);
        }
    }

    /// <inheritdoc />
    public Point2D Transform(Point2D point)
    {
        double minimum = 0;
        // The product of two points is used as a dot product here, so this is the segment length.
        double length = Math.Sqrt((end - start) * (end - start));

        double projection;
        projection = direction * (point - start);

        // Points that project beyond either end get a huge offset, so any tolerance check treats
        // them as a miss.
        if (projection < minimum || projection > length)
            return new Point2D(double.MaxValue, double.MaxValue);

        // Example: start (0,0), end (10,0), point (4,3) gives projection 4 and offset (0,3).
        return point - start - direction * projection;
    }

    /// <summary>
    ///     Gets or sets the initial point the segment.
    /// </summary>
    public Point2D Start
    {
        get
        {
            return start;
        }
        set
        {
            start = value;
            direction = (end - start).Normalized();
            EventRaiser.Raise(changed);
        }
    }
    /// <summary>
    ///     Gets or sets the final point the segment.
    /// </summary>
    public Point2D End
    {
        get
        {
            return end;
        }
        set
        {
            end = value;
            direction = (end - start).Normalized();
            EventRaiser.Raise(changed);
        }
    }
}
}
