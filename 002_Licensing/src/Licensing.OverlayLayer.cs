/*
 * Stores the bitmap, size and three points passed to Draw, exposes them read-only, and raises
 * Invalidated after each call so subscribers can re-read them; nothing is rendered here. Each
 * instance gets its own ObjectId key at construction.
 */
using TELVETIX.SB.Base;
using S4.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace Licensing {
internal class OverlayLayer: IRenderable {
private ObjectId key = new ObjectId();
public ObjectId Key { get { return (key); } }
private Bitmap image;
public Bitmap Image { get { return image; } }
private double height;
public double Height { get { return (height); } }
private double width;
public double Width { get { return (width); } }
private Point2D foreground;
public Point2D Foreground { get { return foreground; } }
private Point2D background;
public Point2D Background { get { return background; } }
private Point2D border;
public Point2D Border { get { return border; } }
private event Action invalidated;
public event Action Invalidated { add { Action o_, oldValue, newValue; o_ = invalidated; do { oldValue = o_; newValue = (Action)Delegate.Combine(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref invalidated, newValue, oldValue); } while(o_ != oldValue); } remove { Action o_, oldValue, newValue; o_ = invalidated; do { oldValue = o_; newValue = (Action)Delegate.Remove(oldValue, value); o_ = System.Threading.Interlocked.CompareExchange(ref invalidated, newValue, oldValue); } while(o_ != oldValue); } }
/// <summary>
/// All six values are stored before the event fires, so handlers see the complete new set. Passing
/// the same bitmap again still triggers the event.
/// </summary>
public void Draw(Bitmap image, double width, double height, Point2D foreground, Point2D background, Point2D border) {
this.image = image;
this.width = width;
this.height = height;
this.foreground = foreground;
this.background = background;
this.border = border;
this.OnInvalidated();
}
/// <summary>
/// Handlers run synchronously on the thread that called Draw.
/// </summary>
private void OnInvalidated() {
if ((invalidated != null)) {
this.invalidated();
}
}
}
}
