/*
 * Supplies a fixed plane with its coordinate system and fixed view bounds, both built once in the
 * constructor; later reads return these same objects.
 */
using TELVETIX.SB.Base;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;
namespace Licensing {
internal class PlotModel: IScope2, IDisposable {
private PlaneWithCoordinateSystem lineGeometry;
public PlaneWithCoordinateSystem LineGeometry { get { return (lineGeometry); } }
private ViewBounds position;
public AnchorFrame Position { get { return (position); } }
private event Action changed;
public event Action Changed { add { Action o_, oldValue, newValue; o_ = changed; do { oldValue = o_; newValue = (Action)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref changed, newValue, oldValue); } while(o_ != oldValue); } remove { Action o_, oldValue, newValue; o_ = changed; do { oldValue = o_; newValue = (Action)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref changed, newValue, oldValue); } while(o_ != oldValue); } }
public PlotModel() {
// The plane is built from the vector (0, 1, 0) and 0, and the bounds from the points (0, 0) and
// (20, 10); changing them changes what every reader of this model sees.
Plane cursor = new Plane(new Point3D(0, 1, 0), 0);
lineGeometry = new PlaneWithCoordinateSystem(cursor);
position = new ViewBounds(new Point2D(0, 0), new Point2D(20, 10));
}
public void Dispose() {
}
}
}
