namespace App.Rendering {
using System;
using System.Collections.Generic;
using Math2;

/// <summary>
/// Rectangular hit zone: Apply returns how far a point lies outside Bounds on each axis, and zero
/// on an axis where it lies within the range.
/// </summary>
public class BoxZone : IEditTransform
{
    #region Attributes
    private double scale;
    private Shapes.Bounds bounds;
    private Model.LengthUnit minUnit;
    private Model.LengthUnit kind;
    private Action changed;
    #endregion
    #region Constructor
    public BoxZone(Shapes.Bounds bounds, Model.LengthUnit minUnit, double scale, Model.LengthUnit kind)
    {
        this.minUnit = minUnit;
        this.kind = kind;
        this.scale = scale;
        this.bounds = bounds;
    }
    #endregion

    #region Properties

    /// <inheritdoc />
    public Model.LengthUnit MinUnit
    {
        get
        {
            return minUnit;
        }
        set
        {
            minUnit = value;
            EventUtil.Raise(changed);
        }
    }

    /// <inheritdoc />
    public Model.LengthUnit Kind
    {
        get
        {
            return kind;
        }
        set
        {
            kind = value;
            EventUtil.Raise(changed);
        }
    }

    /// <inheritdoc />
    public double Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
            EventUtil.Raise(changed);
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
    public Vector Apply(Vector point)
    {
        double x;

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

        return new Vector(x, y);
    }

    /// <summary>
    ///     Returns or defines the rectangle being hit by this instance.
    /// </summary>
    public Shapes.Bounds Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
            EventUtil.Raise(changed);
        }
    }
}
}
