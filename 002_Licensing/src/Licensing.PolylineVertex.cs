/*
 * A mutable connection entry holding a target point, two ObjectId end values and two untyped data
 * objects, plus a Source id created once per instance. Every setter stores the value and then
 * raises Disconnected, even when the value did not change, so assigning all five properties fires
 * the event five times.
 */
using TELVETIX;
using S4.Core;
using System;
using System.Collections.Generic;
namespace Licensing {
internal class PolylineVertex: IConnectionEntry {
private readonly ObjectId source = new ObjectId();
private Point2D target;
public Point2D Target { get { return target; } set { target = value
; RaiseDisconnected(); } }
private ObjectId startValue;
public ObjectId StartValue { get { return startValue; } set { startValue = value
; RaiseDisconnected(); } }
private ObjectId endValue;
public ObjectId EndValue { get { return endValue; } set { endValue = value
; RaiseDisconnected(); } }
public ObjectId Source { get { return (source); } }
private object sourceData;
public object SourceData { get { return sourceData; } set { sourceData = value
; RaiseDisconnected(); } }
private object targetData;
public object TargetData { get { return targetData; } set { targetData = value
; RaiseDisconnected(); } }
private event Action disconnected;
public event Action Disconnected { add { Action o_, oldValue, newValue; o_ = disconnected; do { oldValue = o_; newValue = (Action)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref disconnected, newValue, oldValue); } while(o_ != oldValue); } remove { Action o_, oldValue, newValue; o_ = disconnected; do { oldValue = o_; newValue = (Action)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref disconnected, newValue, oldValue); } while(o_ != oldValue); } }
/// <summary>
/// Handlers run synchronously after the field is written, so they read the new value.
/// </summary>
private void RaiseDisconnected() {
if ((disconnected != null)) {
this.disconnected();
}
}
}
}
