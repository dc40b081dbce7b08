namespace App.Rendering {
using System;
using System.Collections.Generic;

using Math2;
using Units;

using Model;

/// <summary>
///     Describes a scene (or part of it) that is distorted by due to viewing in displays with specific resolutions.
/// </summary>
internal class ZoneNode
{
    private readonly IEditNode  node;
    private readonly ZoneNode parent;
    private readonly HashSet<ZoneNode> children;
    private Boolean enabled;
    private Shapes.Reachability reach;

    /// <summary>
    /// Registers itself with the parent on construction. Reach and Enabled are derived from the
    /// parent, so the parent must already be up to date.
    /// </summary>
    public ZoneNode(IEditNode node, ZoneNode parent = null) : base()
    {
        children = new HashSet<ZoneNode>();
        this.node = node;
        if (parent == null)
        {
            Reach = node.Shape.ToReachability();
            // Enabled is taken from node.IsLocked as written. A child is enabled only if every
            // ancestor is enabled too.
            Enabled = node.IsLocked;
        }
        else
        {
            this.parent = parent;
            this.parent.AddChild(this);
            Reach = Shapes.Reachability.Combine(this.parent.Reach, node.Shape);
            Enabled = this.parent.Enabled && node.IsLocked;
        }
    }

    public Boolean Enabled
    {
        get
        {
            return enabled;
        }
        private set
        {
            enabled = value;
        }
    }
    public Shapes.Reachability Reach
    {
        get
        {
            return reach;
        }
        private set
        {
            reach = value;
        }
    }

    /// <summary>
    /// Recomputes Reach top-down. Call it on the topmost changed node, because children read the
    /// parent's freshly updated Reach.
    /// </summary>
    public void Refresh()
    {
        if (parent != null)
            Reach = Shapes.Reachability.Combine(parent.Reach, node.Shape);
        else
            Reach = node.Shape.ToReachability();

        foreach (ZoneNode child in children) child.Refresh();
    }

    public void RefreshEnabled()
    {
        if (parent != null)
            Enabled = parent.Enabled && node.IsLocked;
        else
            Enabled = node.IsLocked;

        foreach (ZoneNode child in children) child.RefreshEnabled();
    }

    /// <summary>
    /// Only unlinks this node from its parent. The parent field is readonly, so the node keeps
    /// reading the old parent's Reach on Refresh.
    /// </summary>
    public void Detach()
    {
        if (parent != null)
            parent.children.Remove(this);
    }

    /// <summary>
    /// Returns the targets whose zone lies within tolerance of the point, keyed by Id. A disabled
    /// node returns an empty map, and a duplicate Id throws from Add.
    /// </summary>
    public Dictionary<Handle, IEditTarget> FindZones(Vector point, double scaleX, double scaleY)
    {
        var zones = new Dictionary<Handle, IEditTarget>();
        if (!Enabled)
            return zones;

        foreach (var target in node.Targets)
        {
            // The point is mapped into this node's frame before units are converted, because the
            // distortion depends on the frame angle.
            var local            = Reach.MapPoint(point);
            var p0               = FromNative(target.Transform.Unit, Reach.Frame.Angle, scaleX, scaleY, local);
            // The point is converted into the zone's own unit before Apply, and the resulting
            // offset is then converted into the unit given by Kind and compared with Scale there.
            var closestPoint     = target.Transform.Apply(p0);
            Vector p1;
            switch (target.Transform.Unit)
            {
            case LengthUnit.Native:
                p1 = FromNative(target.Transform.Kind, Reach.Frame.Angle, scaleX, scaleY, closestPoint);
                break;

            case LengthUnit.Meters:
                p1 = FromMeters(target.Transform.Kind, Reach.Frame.Angle, scaleX, scaleY, closestPoint);
                break;

            case LengthUnit.Points:
                p1 = FromPoints(target.Transform.Kind, Reach.Frame.Angle, scaleX, scaleY, closestPoint);
                break;

            default:
                throw new Exception("Unknown UnitOfLength.");
            }
            // Scale acts as the hit tolerance, measured in the Kind unit.
            if (Math.Sqrt(p1.X * p1.X + p1.Y * p1.Y) <= target.Transform.Scale)
                zones.Add(target.Id, target);
        }

        return zones;
    }
    private void AddChild(ZoneNode child)
    {
        children.Add(child);
    }

    /// <summary>
    /// Determines the result from the distortion from A into B.
    /// </summary>
    private static Tuple<double, double> DistortionFactors(double angle, double scaleX, double scaleY)
    {
        var x = Math.Cos(angle);
        var y = Math.Sin(angle);

        var x1k = Math.Sqrt(x*x*scaleX*scaleX + y*y*scaleY*scaleY);
        var y1k = Math.Sqrt(y*y*scaleX*scaleX + x*x*scaleY*scaleY);

        return new Tuple<double, double>(x1k, y1k);
    }

    /// <summary>
    /// Determines the result from the distortion of A into B.
    /// </summary>
    private static Vector Distort(double angle, double scaleX, double scaleY, Vector point)
    {
        var k = DistortionFactors(angle, scaleX, scaleY);
        return new Vector(point.X * k.Item1, point.Y * k.Item2);
    }

    /// <summary>
    /// Inverts the result from the distortion of A into B.
    /// </summary>
    private static Vector Undistort(double angle, double scaleX, double scaleY, Vector point)
    {
        var k = DistortionFactors(angle, scaleX, scaleY);
        // Exact inverse of Distort for the same angle and scale. A zero scale factor yields
        // non-finite values.
        return new Vector(point.X * (1/k.Item1), point.Y * (1/k.Item2));
    }

    /// <summary>
    /// Native units pass through without distortion. Points are native units corrected for display
    /// scaling, and meters additionally divide by units per inch and by inches per meter.
    /// </summary>
    private static Vector FromNative(LengthUnit unit, double angle, double scaleX, double scaleY, Vector point)
    {
        switch (unit)
        {
        case LengthUnit.Native:
            return point;

        case LengthUnit.Meters:
            // 39.37007874015748 is inches per meter, so this converts scaled units to inches and
            // then to meters.
            return Distort(angle, scaleX, scaleY, point) * (1d/Units.UnitConstants.UnitsPerInch / 39.37007874015748);

        case LengthUnit.Points:
            return Distort(angle, scaleX, scaleY, point);

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }

    private static Vector FromMeters(LengthUnit unit, double angle, double scaleX, double scaleY, Vector point)
    {
        switch (unit)
        {
        case LengthUnit.Native:
            // Meters are converted to points through inches before undistorting, the reverse order
            // of FromNative.
            var  inPoints = point * Units.UnitConstants.UnitsPerInch * 39.37007874015748;
            return Undistort(angle, scaleX, scaleY, inPoints);

        case LengthUnit.Meters:
            return point;

        case LengthUnit.Points:
            return point * Units.UnitConstants.UnitsPerInch * 39.37007874015748;

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }

    private static Vector FromPoints(LengthUnit unit, double angle, double scaleX, double scaleY, Vector point)
    {
        switch (unit)
        {
        case LengthUnit.Native:
            return Undistort(angle, scaleX, scaleY, point);

        case LengthUnit.Meters:
            var inMeters = point * (1d/Units.UnitConstants.UnitsPerInch / 39.37007874015748);
            return Undistort(angle, scaleX, scaleY, inMeters);

        case LengthUnit.Points:
                return point;

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }
}
}
