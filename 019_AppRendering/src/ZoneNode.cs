namespace s4dtd {
using System;
using System.Collections.Generic;
using Geometry;
using S4.Core;
using s4dtg;

/// <summary>
///     Describes a scene (or part of it) that is distorted by due to viewing in displays with specific resolutions.
/// </summary>
internal class ZoneNode
{
    private readonly IGridNode  node;
    private readonly ZoneNode parent;
    private readonly HashSet<ZoneNode> children;
    private Boolean enabled;
    private IMapping reach;

    /// <summary>
    /// Registers itself with the parent on construction. Reach and Enabled are derived from the
    /// parent, so the parent must already be up to date.
    /// </summary>
    public ZoneNode(IGridNode node, ZoneNode parent = null) : base()
    {
        children = new HashSet<ZoneNode>();
        this.node = node;
        if (parent == null)
        {
            Reach = node.Layout.WorldMapping();
            // A child is enabled only if every ancestor is enabled too.
            Enabled = node.IsEnabled;
        }
        else
        {
            this.parent = parent;
            this.parent.AddChild(this);
            Reach = node.Layout.WorldMapping(this.parent.Reach);
            Enabled = this.parent.Enabled && node.IsEnabled;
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
    public IMapping Reach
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
            Reach = node.Layout.WorldMapping(parent.Reach);
        else
            Reach = node.Layout.WorldMapping();

        foreach (ZoneNode child in children) child.Refresh();
    }

    public void RefreshEnabled()
    {
        if (parent != null)
            Enabled = parent.Enabled && node.IsEnabled;
        else
            Enabled = node.IsEnabled;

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
    public Dictionary<ObjectId, ICellBehavior> FindZones(Point2D point, double scaleX, double scaleY)
    {
        var zones = new Dictionary<ObjectId, ICellBehavior>();
        if (!Enabled)
            return zones;

        foreach (var target in node.Tools)
        {
            // The point is mapped into this node's frame before units are converted, because the
            // distortion depends on the frame angle.
            var local            = Reach.Unmap(point);
            var p0               = FromNative(target.Frame.Priority, Angle, scaleX, scaleY, local);
            // The point is converted into the zone's own unit before Transform, and the resulting
            // offset is then converted into the unit given by Kind and compared with Scale there.
            var closestPoint     = target.Frame.Transform(p0);
            Point2D p1;
            switch (target.Frame.Priority)
            {
            case Alignment2.Data:
                p1 = FromNative(target.Frame.Kind, Angle, scaleX, scaleY, closestPoint);
                break;

            case Alignment2.Physical:
                p1 = FromMeters(target.Frame.Kind, Angle, scaleX, scaleY, closestPoint);
                break;

            case Alignment2.Pixel:
                p1 = FromPoints(target.Frame.Kind, Angle, scaleX, scaleY, closestPoint);
                break;

            default:
                throw new Exception("Unknown UnitOfLength.");
            }
            // Angle acts as the hit tolerance, measured in the Kind unit.
            if (Math.Sqrt(p1.X * p1.X + p1.Y * p1.Y) <= target.Frame.Angle)
                zones.Add(target.Context, target);
        }

        return zones;
    }
    /// <summary>
    /// Maps a scene point into this node's frame.
    /// </summary>
    public Point2D MapPoint(Point2D point)
    {
        return Reach.Unmap(point);
    }

    /// <summary>
    /// The turn of this node's frame in the scene, in radians.
    /// </summary>
    private double Angle
    {
        get
        {
            var axis = Reach.Map(new Point2D(1, 0)) - Reach.Map(Point2D.Zero());
            return Math.Atan2(axis.Y, axis.X);
        }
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
    private static Point2D Distort(double angle, double scaleX, double scaleY, Point2D point)
    {
        var k = DistortionFactors(angle, scaleX, scaleY);
        return new Point2D(point.X * k.Item1, point.Y * k.Item2);
    }

    /// <summary>
    /// Inverts the result from the distortion of A into B.
    /// </summary>
    private static Point2D Undistort(double angle, double scaleX, double scaleY, Point2D point)
    {
        var k = DistortionFactors(angle, scaleX, scaleY);
        // Exact inverse of Distort for the same angle and scale. A zero scale factor yields
        // non-finite values.
        return new Point2D(point.X * (1/k.Item1), point.Y * (1/k.Item2));
    }

    /// <summary>
    /// Native units pass through without distortion. Points are native units corrected for display
    /// scaling, and meters additionally divide by units per inch and by inches per meter.
    /// </summary>
    private static Point2D FromNative(Alignment2 unit, double angle, double scaleX, double scaleY, Point2D point)
    {
        switch (unit)
        {
        case Alignment2.Data:
            return point;

        case Alignment2.Physical:
            // 39.37007874015748 is inches per meter, so this converts scaled units to inches and
            // then to meters.
            return Distort(angle, scaleX, scaleY, point) * (1d/MetricUnits.DotsPerInch / 39.37007874015748);

        case Alignment2.Pixel:
            return Distort(angle, scaleX, scaleY, point);

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }

    private static Point2D FromMeters(Alignment2 unit, double angle, double scaleX, double scaleY, Point2D point)
    {
        switch (unit)
        {
        case Alignment2.Data:
            // Meters are converted to points through inches before undistorting, the reverse order
            // of FromNative.
            var  inPoints = point * MetricUnits.DotsPerInch * 39.37007874015748;
            return Undistort(angle, scaleX, scaleY, inPoints);

        case Alignment2.Physical:
            return point;

        case Alignment2.Pixel:
            return point * MetricUnits.DotsPerInch * 39.37007874015748;

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }

    private static Point2D FromPoints(Alignment2 unit, double angle, double scaleX, double scaleY, Point2D point)
    {
        switch (unit)
        {
        case Alignment2.Data:
            return Undistort(angle, scaleX, scaleY, point);

        case Alignment2.Physical:
            var inMeters = point * (1d/MetricUnits.DotsPerInch / 39.37007874015748);
            return Undistort(angle, scaleX, scaleY, inMeters);

        case Alignment2.Pixel:
                return point;

        default:
            throw new Exception("Unknown UnitOfLength.");
        }
    }
}
}
