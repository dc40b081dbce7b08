/*
 * Builds a fixed receiver pose from a sound source item. The position is the item's End point. The
 * orientation is a rotation composed from the Start's horizontal and vertical angles in radians,
 * with zero as the third angle. Forward is always the unit x axis.
 */
using BRASATRA.Focus.GUI.Interfaces;
using Geometry;
using S4.Core;
using Point3D = S4.Core.Point3D;
using S4.SignalNetwork.Objects.Interfaces;
namespace Licensing
{
internal class ReceiverOrientation : IReceiverOrientation
{
private readonly Point3D position;
private readonly Point3D forward;
private readonly Orientation orientation;
public ReceiverOrientation(ISoundSourceItem item)
{
forward = new Point3D(1d, 0d, 0d);
position =
new Point3D(item.End.X, item.End.Y, item.End.Z);
orientation =
new Orientation(new RotationDecomposer().ComposeRotation(item.Start.Horizontal.Radians, item.Start.Vertical.Radians, 0d));
}

public Point3D Position
{
get
{
return position;
}
}

public Orientation Orientation
{
get
{
return orientation;
}
}

public Point3D Forward
{
get
{
return forward;
}
}
}
}
