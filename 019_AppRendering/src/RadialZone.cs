namespace App.Rendering {
using System;
using Math2;

using Units;
using Model;

/// <summary>
/// Circular hit zone: Apply returns the offset from the nearest point on the circle of the given
/// radius around Center, or zero when the point lies inside it.
/// </summary>
public class RadialZone : IEditTransform
{
    #region Attributes
    private double scale;
    private Vector center;
    private double radius;
    private LengthUnit unit;
    private LengthUnit kind;
    private Action changed;
    #endregion

    #region Constructor
    public RadialZone(Vector center, double radius, LengthUnit unit, double scale, LengthUnit kind)
    {
        this.unit = unit;
        this.kind = kind;
        this.scale = scale;
        this.center = center;
        this.radius = radius;
    }
    #endregion

    #region Properties
    public LengthUnit Unit
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
            EventUtil.Raise(changed);
        }
    }

    public LengthUnit Kind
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

    public Vector Center
    {
        get
        {
            return center;
        }
        set
        {
            center = value;
            EventUtil.Raise(changed);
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
            EventUtil.Raise(changed);
        }
    }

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

    /// <summary>
    /// Lock-free subscription: the compare-exchange loop retries until no other thread has swapped
    /// the delegate between reading and writing it, so no concurrent add or remove is lost.
    /// </summary>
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
        Vector offset;

        // Example: center (0,0), radius 5, point (8,6) gives length 10 and factor 1 - 5/10 = 0.5,
        // so the result is (4,3).
        offset = -center + point;

        // Max clamps points inside the radius to a zero vector. A point exactly at Center gives a
        // length of 0 and a non-finite factor.
        return offset * Math.Max(0, 1 - radius/offset.Length());
    }
}
}
