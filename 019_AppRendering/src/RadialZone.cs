/*
 * Gives how far a point lies beyond a circle around Position, as a vector pointing away from the
 * center. Priority, Kind, Position, Radius and Angle raise Changed after each assignment.
 * Subscribers to Changed are added and removed with a lock-free compare-and-swap loop.
 * ZoneNode.FindZones reads Priority, Kind and Angle and calls Transform on each target's Frame to
 * decide whether the point hits.
 */
namespace s4dtd {
using System;
using S4.Core;
using s4dtg;

/// <summary>
/// Circular hit zone: Transform returns the offset from the nearest point on the circle of the given
/// radius around Center, or zero when the point lies inside it.
/// </summary>
public class PointMarker : Curve
{
    #region Attributes
    private double scale;
    private Point2D center;
    private double radius;
    private Alignment2 unit;
    private Alignment2 kind;
    private Action changed;
    #endregion

    #region Constructor
    public PointMarker(Point2D center, double radius, Alignment2 unit, double scale, Alignment2 kind)
    {
        this.unit = unit;
        this.kind = kind;
        this.scale = scale;
        this.center = center;
        this.radius = radius;
    }
    #endregion

    #region Properties
    public Alignment2 Priority
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
            // Raised on every assignment, with no check that the value actually changed.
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

    public Point2D Position
    {
        get
        {
            return center;
        }
        set
        {
            center = value;
            EventRaiser.Raise(changed);
        }
    }

    public double Radius
    {
        get
        {
            return radius;
        }
        set
        {
            radius = value;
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
            // Retries the swap until no other thread has replaced the list between the read and
            // the exchange.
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
        Point2D offset;

        // Vector from the center to the point.
        offset = -center + point;

        // Scales the offset by 1 - radius/length, clamped at 0. With center (0,0), radius 2 and
        // point (3,4), the length is 5 and the factor 0.6, giving (1.8, 2.4), whose length 3 is
        // the distance past the edge. The point (1,0) gives factor -1, clamped to 0, so the result
        // is (0,0).
        return offset * Math.Max(0, 1 - radius/offset.Length);
    }
}
}
