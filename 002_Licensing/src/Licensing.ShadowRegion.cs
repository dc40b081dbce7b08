/*
 * Keeps a visibility layout current for two frame sources seen through a scene and projected onto
 * a plane. The constructor checks its inputs, subscribes to the scene, both elements and their
 * bodies, the barrier profiles and the plane, and computes once. Every change recomputes both rays
 * and the layout, then raises Stopped. Pitch, Gain and Origin read Width, Height and Anchor of the
 * latest layout, and Dispose removes all seven subscriptions.
 */
using TELVETIX;
using TELVETIX.SB.Base;
using S4.Core;
using Geometry;
using System;
using System.Linq;
namespace Licensing {
internal class ShadowRegion: IVoiceHandle, ITaggable, IDisposable {
private readonly IScene soundSourcePosition;
private readonly IFrameSource upperElement;
private readonly IFrameSource lowerElement;
private readonly IHistoryProvider barriers;
private readonly IPositionable projectionPlane;
private readonly ILayoutProvider layoutProvider;
public PathGeometry Origin { get { return (layout.Anchor); } }
private ILayoutMetrics layout;
public object Tag { get { return (upperElement); } }
public double Pitch { get { return (layout.Width); } }
public double Gain { get { return (layout.Height); } }
private event Action stopped;
public event Action Stopped { add { Action o_, oldValue, newValue; o_ = stopped; do { oldValue = o_; newValue = (Action)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref stopped, newValue, oldValue); } while(o_ != oldValue); } remove { Action o_, oldValue, newValue; o_ = stopped; do { oldValue = o_; newValue = (Action)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref stopped, newValue, oldValue); } while(o_ != oldValue); } }
public ShadowRegion(IScene soundSourcePosition, IFrameSource upperElement, IFrameSource lowerElement, IHistoryProvider barriers, IPositionable projectionPlane, ILayoutProvider layoutProvider) {
if ((soundSourcePosition == null)) {
throw(new ArgumentNullException("soundSourcePosition"));
}
if ((upperElement == null)) {
throw(new ArgumentNullException("upperElement"));
}
if ((lowerElement == null)) {
throw(new ArgumentNullException("lowerElement"));
}
if ((barriers == null)) {
throw(new ArgumentNullException("barriers"));
}
if ((projectionPlane == null)) {
throw(new ArgumentNullException("projectionPlane"));
}
this.soundSourcePosition = soundSourcePosition;
this.upperElement = upperElement;
this.lowerElement = lowerElement;
this.barriers = barriers;
this.projectionPlane = projectionPlane;
// layoutProvider is not checked; when it is null, Update builds a VisibilityPolygon directly.
this.layoutProvider = layoutProvider;
this.soundSourcePosition.Changed += this.Update;
this.upperElement.StateChanged += this.OnStateChanged;
this.upperElement.Body.Changed += this.Update;
this.lowerElement.StateChanged += this.OnStateChanged;
this.lowerElement.Body.Changed += this.Update;
this.barriers.ProfilesChanged += this.Update;
this.projectionPlane.Moved += this.Update;
// Computing here ensures layout is set before Pitch, Gain or Origin can be read.
this.Update();
}
private void OnStateChanged(Severity2 severity) {
// Only states whose flags include Medium trigger a recompute; HasFlag also accepts combinations
// that contain it.
if ((severity).HasFlag(Severity2.Medium)) {
this.Update();
}
}
private void Update() {
Interval upperRay = this.GetRay(upperElement);
Interval lowerRay = this.GetRay(lowerElement);
// The profiles are copied into a new list on each update, so the layout gets a snapshot.
layout = ((layoutProvider == null)? new VisibilityPolygon(upperRay, lowerRay, barriers.GetProfiles().ToList()): layoutProvider.MeasureLayout(upperRay, lowerRay, barriers.GetProfiles().ToList()));
EventRaiser.Raise(stopped);
}
private Interval GetRay(IFrameSource element) {
// The ray runs from the element's origin to a point 100000 extents further on. Each point is
// mapped through the body's Inverse and then the scene's Inverse, then projected onto the plane;
// for origin (0,0,0) and extent (1,0,0), the far point starts as (100000,0,0).
S4.Core.Point3D near = soundSourcePosition.Inverse(element.Body.Inverse(element.Origin));
S4.Core.Point3D far = soundSourcePosition.Inverse(element.Body.Inverse((element.Origin + (element.Extent * 100000))));
Point2D start = projectionPlane.Location.ProjectToPlane(near);
Point2D end = projectionPlane.Location.ProjectToPlane(far);
return (new Interval(start, end));
}
public void Dispose() {
soundSourcePosition.Changed -= this.Update;
upperElement.StateChanged -= this.OnStateChanged;
upperElement.Body.Changed -= this.Update;
lowerElement.StateChanged -= this.OnStateChanged;
lowerElement.Body.Changed -= this.Update;
projectionPlane.Moved -= this.Update;
barriers.ProfilesChanged -= this.Update;
}
}
}
