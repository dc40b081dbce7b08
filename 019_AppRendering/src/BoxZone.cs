/*
 * Gives a rectangle's per-axis offset of a point: Transform returns (0, 0) for any point inside
 * Bounds. The setters of Priority, Kind, Angle and Bounds store the new value and then raise
 * Changed. Subscribers to Changed are added and removed without locks. ZoneNode.FindZones reads
 * Priority, Kind and Angle and calls Transform on each target's Frame. Priority sets the unit the
 * point is converted into before Transform, and the result is converted into Kind and compared
 * against Angle.
 */
namespace s4dtd {
using System;
using System.Collections.Generic;
using Geometry;
using S4.Core;
using s4dtg;

/// <summary>
/// Rectangular hit zone: Transform returns how far a point lies outside Bounds on each axis, and zero
/// on an axis where it lies within the range.
/// </summary>
public class CellLayout : Curve
{
    #region Attributes
    private double scale;
    private BoundingBox bounds;
    private Alignment2 minUnit;
    private Alignment2 kind;
    private Action changed;
    #endregion
    #region Constructor
    /// <summary>
    /// Stores the values only and raises no Changed event, since no handler can be subscribed
    /// before construction finishes.
    /// </summary>
    public CellLayout(BoundingBox bounds, Alignment2 minUnit, double scale, Alignment2 kind)
    {
        this.minUnit = minUnit;
        this.kind = kind;
        this.scale = scale;
        this.bounds = bounds;
    }
    #endregion

    #region Properties

    /// <inheritdoc />
    public Alignment2 Priority
    {
        get
        {
            return minUnit;
        }
        set
        {
            minUnit = value;
            // Changed is raised after every assignment, even when the new value equals the old
            // one, because no comparison is made.
            EventRaiser.Raise(changed);
        }
    }

    /// <inheritdoc />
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

    /// <inheritdoc />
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
            // Lock-free subscribe: build a combined delegate from the list just read, and swap it
            // in only if the field still holds that list. If another thread changed it meanwhile,
            // CompareExchange returns the newer list and the loop retries with it.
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
                // Delegate.Remove with a handler that is not in the list returns the list
                // unchanged, so the swap then succeeds without any effect.
                updated = (Action)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref changed, updated, previous);
            
            } while (current != previous);
        }
    }

    /// <inheritdoc />
    public Point2D Transform(Point2D point)
    {
        double x;

        // The comparisons are strict, so a point exactly on an edge counts as inside. With Bounds
        // from (0,0) to (10,5), the point (12,-3) gives (2,-3) and the point (10,2) gives (0,0).
        if (point.X < bounds.Min.X)
            x = point.X - bounds.Min.X;
        else if (point.X > bounds.Max.X)
            x = point.X - bounds.Max.X;
        else
            x = 0;

        double y;

        if (point.Y < bounds.Min.Y)
            y = point.Y - bounds.Min.Y;
        else if (point.Y > bounds.Max.Y)
            y = point.Y - bounds.Max.Y;
        else
            y = 0;

        return new Point2D(x, y);
    }

    /// <summary>
    ///     Returns or defines the rectangle being hit by this instance.
    /// </summary>
    public BoundingBox Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
            EventRaiser.Raise(changed);
        }
    }
}
}
