/*
 * Holds three kinds of editor object: an abstract base for shapes on a canvas, a grid that snaps
 * dragged geometry, and a small holder of scale limit settings. ShapeBase gives every shape a Guid
 * that is created lazily and saved through an IValueStore, a change event that many threads can
 * subscribe to, and rotate and flip helpers that keep the shape's origin in place. GridSnapper
 * builds and caches grid points and lines for the visible range, and coarsens or refines the step
 * to suit the zoom. Snap, Distance, Angle, Vector, Weight and BuildLabels then read that cached
 * state, so one of the build methods must run first. ScaleLimits stores upper and lower limits
 * with their enable flags, and can copy, compare, reset and persist them.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Geometry;
using Persistence2;

namespace Licensing {
    /// <summary>
    /// Subclasses supply geometry, handles, dragging and resizing. The shared code here covers
    /// identity, persistence of that identity, change notification and 90° or mirror rotations.
    /// </summary>
    abstract
    class ShapeBase
     : IInteractiveItem, ICanvasItem {
  
       DraggableHandle anchor;
       public OffsetHandle Offset;
       private double lastX = double.NaN, lastY = double.NaN; 

       private double lastWidth = double.NaN, lastHeight = double.NaN;
       private double lastOffsetX = double.NaN, lastOffsetY = double.NaN;
       /// <summary>
       /// Guid.Empty means no identity has been assigned yet; the Identifier getter replaces it on
       /// first read.
       /// </summary>
       private System.Guid identifier = System.Guid.Empty;
       private  readonly ObjectId storeId = new ObjectId(); 
       /// <summary>
       /// Backing delegate for Changed2, updated only through the compare-and-swap loops in the
       /// event accessors.
       /// </summary>
       private Action<object, ProjectStageChangeArgs> changed2;


       ViewFlags2 viewFlags;
       public abstract string Label { get; set; }

       public abstract double OriginX { get; set; }

       public abstract double OriginY { get; set; }

       public abstract double Width { get; set; }

       public abstract double Height { get; set; }

       public abstract Angle2 Angle { get; }

       public abstract System.Drawing.Drawing2D.GraphicsPath BuildPath();

       public abstract List<System.Drawing.Drawing2D.GraphicsPath> BuildPaths(double x, double y, Angle2 rotation);

       public abstract List<DraggableHandle> GetHandles();

       public DraggableHandle Anchor {
           get {
               return anchor;
           }

           set {
               anchor = value;
           }
       }

       public abstract object SaveState();

       public abstract void ApplyDrag(System.Drawing.PointF start, System.Drawing.PointF end, PointConstraint constraint, bool snap);  

       protected abstract void ApplyResize(object handle, double dx, double dy, bool snap, PointConstraint constraint);

       /// <summary>
       /// Reading while the field is Empty creates and keeps a new Guid, so each shape gets an
       /// identity on demand. Assigning Guid.Empty makes the next read generate a fresh one.
       /// </summary>
       public System.Guid Identifier {
           get {
               if (identifier == System.Guid.Empty) {
                   identifier = System.Guid.NewGuid();
               }

               return identifier;
           }

           set {
               identifier = value;
           }
       }

       public virtual ObjectId Store {
           get {
               return storeId;
           }
       }

       /// <summary>
       /// Each accessor combines or removes the handler on a snapshot of the delegate. It then
       /// swaps the result in only if the field still holds that snapshot, and retries otherwise,
       /// so concurrent subscriptions are not lost without a lock.
       /// </summary>
       public event Action<object, ProjectStageChangeArgs> Changed2 {
           add {
               Action<object, ProjectStageChangeArgs> current = changed2;

               Action<object, ProjectStageChangeArgs> expected;
               do {
                   expected = current;
                   Action<object, ProjectStageChangeArgs> updated = (Action<object, ProjectStageChangeArgs>) Delegate.Combine(expected, value);
                   current = System.Threading.Interlocked.CompareExchange(ref changed2, updated, expected);
               } while (current != expected);
           }

           remove {
               Action<object, ProjectStageChangeArgs> current = changed2;

               Action<object, ProjectStageChangeArgs> expected;
               do {
                   expected = current;
                   Action<object, ProjectStageChangeArgs> updated = (Action<object, ProjectStageChangeArgs>) Delegate.Remove(expected, value);
                   current = System.Threading.Interlocked.CompareExchange(ref changed2, updated, expected);
               } while (current != expected);
           }
       }

       public ICanvasItem Display {
           get {
               return this;
           }
       }

       /// <summary>
       /// Anchor is filled only as a side effect of GetHandles. If GetHandles does not set it, this
       /// getter still returns null.
       /// </summary>
       public DraggableHandle Style {
           get {
               if (Anchor == null) {
                   GetHandles();
               }

               return Anchor;
           }
       }

       /// <summary>
       /// NumberedPoint shapes rebuild their handles on every call, other shapes only when no
       /// anchor exists yet. The drag starts on the anchor only if one resulted.
       /// </summary>
       public void MoveBy(double x, double y, double scale) {
           if (Anchor == null || this is NumberedPoint) {
               GetHandles();
           }

           if (Anchor != null) {
               Anchor.BeginDrag(x, y);
           }
       }

       /// <summary>
       /// A hand cursor while hovering, a move cursor once a drag is in progress; position and
       /// scale do not affect the choice.
       /// </summary>
       public System.Windows.Forms.Cursor
       GetCursor(double x, double y, double scale, bool dragging) {
           if (!dragging) {
               return System.Windows.Forms.Cursors.Hand;
           }

           return System.Windows.Forms.Cursors.SizeAll;
       }

       /// <summary>
       /// Reads the Guid bytes under "&lt;prefix&gt;.Guid", with the bytes of Guid.Empty as
       /// fallback. A missing entry therefore yields Empty, and the next read of Identifier then
       /// creates a new Guid.
       /// </summary>
       public virtual void ReadState(Persistence2.IValueStore source, string prefix) {
           Identifier = new System.Guid(source.GetValue(prefix + ".Guid", System.Guid.Empty.ToByteArray()));
       }

       /// <summary>
       /// Writes through the Identifier getter, so a shape that never had an identity gets one
       /// assigned and saved here.
       /// </summary>
       public virtual void WriteState(Persistence2.IValueStore target, string prefix) {
           target.SetValue(prefix + ".Guid", Identifier.ToByteArray());
       }

       /// <summary>
       /// Wraps source, change id and stage in a ProjectStageChangeArgs and reports this shape as
       /// sender; returns at once when nobody subscribed.
       /// </summary>
       public void RaiseChanged(object
                   source, int changeId, BRASATRA.Focus.Model.ProjectChangedStage stage) {
           if (changed2 == null) {
               return;
           }

           changed2(this, new ProjectStageChangeArgs(source, changeId, stage));
       }

       /// <summary>
       /// Mirrors the angle about 90°: for example 30° becomes 180° − 30° = 150°. The origin is
       /// saved and restored in case a subclass moves it when the angle changes.
       /// </summary>
       public virtual void FlipVertical() {
           double originX = OriginX;
           double originY = OriginY;
           Angle.Degrees = Angle2.StraightAngle.Degrees - Angle.Degrees;
           OriginX = originX;
           OriginY = originY;
       }

       /// <summary>
       /// Negates the angle, so 30° becomes −30°, while keeping the same origin.
       /// </summary>
       public virtual void Invert() {
           double originX = OriginX;
           double originY = OriginY;
           Angle.Degrees = Angle.Degrees * -1.0;
           OriginX = originX;
           OriginY = originY;
       }

       /// <summary>
       /// Turns the shape back by a right angle, for example 120° to 30°, and restores the origin
       /// afterwards.
       /// </summary>
       public virtual void RotateBack() {
           double originX = OriginX;
           double originY = OriginY;
           Angle.Degrees = Angle.Degrees - Angle2.RightAngle.Degrees;
           OriginX = originX;
           OriginY = originY;
       }

       /// <summary>
       /// Turns the shape forward by a right angle, for example 30° to 120°, with the origin held
       /// in place.
       /// </summary>
       public virtual void RotateForward() {
           double originX = OriginX;
           double originY = OriginY;
           Angle.Degrees = Angle.Degrees + Angle2.RightAngle.Degrees;
           OriginX = originX;
           OriginY = originY;
       }
    } 

    /// <summary>
    /// Grid constraint for dragging. It caches grid points and lines for the last requested view,
    /// and the side of the dragged item chooses the snapping style: ChannelMode.Top for horizontal
    /// lines, Bottom for vertical, Left2 for both, Right2 for points plus lines. Snap distances are
    /// snapRadius divided by the scale recorded by BuildGridLines, so they are in world units.
    /// </summary>
    class GridSnapper : PointConstraint {
       readonly double minSpacing, maxSpacing, snapRadius;
       readonly Dictionary<Alignment2, Angle2> angleTolerances, angleSteps;
       readonly Dictionary<Alignment2, ChannelMode> snapStyle;
       double spacing;
       List<System.Drawing.PointF> gridPoints, snapPoints;
       List<Segment> horizontalLines, verticalLines, snapLines;
       /// <summary>
       /// The view parameters of the last build for points and for lines. A build call with
       /// different values, or with force set, rebuilds the matching cache.
       /// </summary>
       float pointsMinX, pointsMinY, pointsMaxX, pointsMaxY, pointsScale, pointsOriginX, pointsOriginY, linesMinX, linesMinY, linesMaxX, linesMaxY, linesScale, linesOriginX, linesOriginY;
       bool pointsAlways, linesAlways;
       ChannelMode pointsMode, linesMode;
       /// <summary>
       /// Effective grid step chosen by the most recent ComputeFirstLine call; BuildLabels and
       /// GetStepSize read it.
       /// </summary>
       float step;

       /// <summary>
       /// Per-side tolerances, angle steps and snap styles go into dictionaries keyed by
       /// Alignment2. All four sides are always present, so the lookups in Snap, Distance, Angle
       /// and Vector find every side.
       /// </summary>
       public GridSnapper(double spacing, double minSpacing, double maxSpacing, double snapRadius, double toleranceLeft, double toleranceRight, double toleranceTop, double toleranceBottom, double stepLeft, double stepRight, double stepTop, double stepBottom, ChannelMode styleLeft, ChannelMode styleRight, ChannelMode styleTop, ChannelMode styleBottom) {
          this.spacing = spacing;
          this.minSpacing = minSpacing;
          this.maxSpacing = maxSpacing;
          this.snapRadius = snapRadius;
          angleTolerances = new Dictionary<Alignment2, Angle2> {
             {Alignment2.Left, new Angle2(toleranceLeft)},
             {Alignment2.Right, new Angle2(toleranceRight)},
             {Alignment2.Top, new Angle2(toleranceTop)},
             {Alignment2.Bottom, new Angle2(toleranceBottom)}
          };
          angleSteps = new Dictionary<Alignment2, Angle2> {
             {Alignment2.Left, new Angle2(stepLeft)},
             {Alignment2.Right, new Angle2(stepRight)},
             {Alignment2.Top, new Angle2(stepTop)},
             {Alignment2.Bottom, new Angle2(stepBottom)}
          };
          snapStyle = new Dictionary<Alignment2, ChannelMode> {
             {Alignment2.Left, styleLeft},
             {Alignment2.Right, styleRight},
             {Alignment2.Top, styleTop},
             {Alignment2.Bottom, styleBottom}
          };
       }

       public double Spacing {
          get { return spacing; }
          set {
             if (value == spacing) return;
             // Spacing is clamped to at least 0.001. Every cache is dropped so the next build call
             // recomputes with the new spacing.
             spacing = Math.Max(.001, value);
             horizontalLines = null;
             verticalLines = null;
             snapLines = null;
             gridPoints = null;
             snapPoints = null;
          }
       }

       /// <summary>
       /// Returns the snap points, which are filled only in ChannelMode.Right2, and keeps the full
       /// grid point list for Snap. A call with the same view parameters and no force reuses the
       /// cached lists.
       /// </summary>
       public List<System.Drawing.PointF> BuildGridPoints(float minX, float maxX, float minY, float maxY, float originX, float originY, float scale, ChannelMode mode, bool always, bool force) {
          if (gridPoints == null ||
              pointsMinX != minX || pointsMinY != minY ||
              pointsMaxX != maxX || pointsMaxY != maxY ||
              pointsScale != scale || pointsOriginX != originX || pointsOriginY != originY ||
              pointsMode != mode || pointsAlways != always || force) {
             // When a grid cell would be under 10 units on screen and always is false, both lists
             // are cleared instead of filling the view with dense points.
             if (!always && spacing * scale < 10) {
                snapPoints = new List<System.Drawing.PointF>();
                gridPoints = new List<System.Drawing.PointF>();
             } else if (minY <= maxY || minX <= maxX) {
                gridPoints = new List<System.Drawing.PointF>();
                snapPoints = new List<System.Drawing.PointF>();
                // ComputeFirstLine must run before the next line because it sets step, which the Y
                // alignment and both loops use.
                var firstX = ComputeFirstLine(minX, originX, scale, always);
                // Aligns Y to the origin on the current step; the loop below moves it to the
                // largest grid value not above minY.
                var firstY = minY - (minY - originY) % step;
                while (firstY > minY) firstY -= step;
                for (var x = firstX; x < maxX; x += step) {
                   for (var y = firstY; y < maxY; y += step) {
                      gridPoints.Add(new System.Drawing.PointF(x, y));
                      if (mode == ChannelMode.Right2)
                         snapPoints.Add(new System.Drawing.PointF(x, y));
                   }
                }
             }

             // Records the parameters that the cache check compares against on the next call.
             pointsMinX = minX;
             pointsMinY = minY;
             pointsMaxX = maxX;
             pointsMaxY = maxY;
             pointsScale = scale;
             pointsOriginX = originX;
             pointsOriginY = originY;
             pointsMode = mode;
             pointsAlways = always;
          }

          return snapPoints;
       }

       /// <summary>
       /// Finds the grid step and the first grid coordinate at or below min. With adapt set, the
       /// step is scaled through the factors 2, 2.5 and 2 until its on-screen size lies between
       /// minSpacing and maxSpacing. Without adapt, the step is just the spacing.
       /// </summary>
       private float ComputeFirstLine(float min, float origin, float scale, bool adapt) {
          float[] factors = {2, 2.5f, 2};
          step = (float) spacing;
          var level = 0;
          // Shrinking walks the factors forward: spacing 1 becomes 0.5, then 0.2, then 0.1. For
          // example, spacing 1 at scale 100 with maxSpacing 60 stops at 0.5, which shows as 50.
          while (step * scale > maxSpacing & adapt) {
             step /= factors[-level % factors.Length];
             level--;
          }

          // Growing gives 2×, 5× and 10× from level 0. From a negative level the index picks the
          // factor that undoes the last division, so a step of 0.2 at level −2 is multiplied by
          // 2.5 back to 0.5.
          while (step * scale < minSpacing & adapt) {
             step *= factors[(level >= 0) ? (level % factors.Length) : ((level % factors.Length == 0) ? 0 : (3 + (level % factors.Length)))];
             level++;
          }

          // C# float % keeps the dividend's sign, so min below origin gives a value above min that
          // the loop corrects. For example min −0.5, origin 1, step 1 gives −1.5 % 1 = −0.5, so
          // first is 0, which is lowered to −1.
          var first = min - (min - origin) % step;
          while (first > min) first -= step;
          return first;
       }

       private bool HorizontalRangeChanged(float minX, float maxX) {
          return linesMinX != minX || linesMaxX != maxX;
       }

       private bool VerticalRangeChanged(float minY, float maxY) {
          return linesMinY != minY || linesMaxY != maxY;
       }

       private bool OriginChanged(float originX, float originY) {
          return linesOriginX != originX || linesOriginY != originY;
       }

       /// <summary>
       /// Builds vertical and horizontal grid lines that cover the range out to aligned bounds,
       /// plus the subset used for snapping. It records linesScale and the origin, which Snap,
       /// Distance, Angle, Weight and BuildLabels depend on.
       /// </summary>
       public List<Segment> BuildGridLines(float minX, float maxX, float minY, float maxY, float originX, float originY, float scale, ChannelMode mode, bool always, bool force) {
          if (LinesMissing() ||
              HorizontalRangeChanged(minX, maxX) ||
              VerticalRangeChanged(minY, maxY) ||
              linesScale != scale ||
              OriginChanged(originX, originY) ||
              linesMode != mode ||
              linesAlways != always || force) {
             if (!always && spacing * scale < 10) {
                snapLines = new List<Segment>();
                verticalLines = new List<Segment>();
                horizontalLines = new List<Segment>();
             } else if (minY <= maxY || minX <= maxX) {
                horizontalLines = new List<Segment>();
                verticalLines = new List<Segment>();
                snapLines = new List<Segment>();
                var startX = ComputeFirstLine(minX, originX, scale, always);
                // endX becomes the smallest aligned value at or above maxX; endY below is found
                // the same way, so the lines reach past the visible edges.
                var endX = maxX - (maxX - originX) % step;
                while (endX < maxX) endX += step;
                var startY = minY - (minY - originY) % step;
                while (startY > minY) startY -= step;
                var endY = maxY - (maxY - originY) % step;
                while (endY < maxY) endY += step;
                // The loops stop before endX and endY, so no line is built at the end bound
                // itself.
                for (var x = startX; x < endX; x += step) {
                   verticalLines.Add(new Segment(new System.Drawing.PointF(x, startY),
                      new System.Drawing.PointF(x, endY)));
                   // Vertical lines join the snap set for Bottom or Left2, and horizontal lines
                   // for Top or Left2.
                   if (mode == ChannelMode.Bottom || mode == ChannelMode.Left2) snapLines.Add(new Segment(new System.Drawing.PointF(x, startY), new System.Drawing.PointF(x, endY)));
                }

                for (var y = startY; y < endY; y += step) {
                   horizontalLines.Add(new Segment(new System.Drawing.PointF(startX, y),
                      new System.Drawing.PointF(endX, y)));
                   if (mode == ChannelMode.Top || mode == ChannelMode.Left2) snapLines.Add(new Segment(new System.Drawing.PointF(startX, y), new System.Drawing.PointF(endX, y)));
                }
             }

             // Saves the view key. linesScale in particular is the scale that the snapping methods
             // divide by.
             linesMinX = minX;
             linesMinY = minY;
             linesMaxX = maxX;
             linesMaxY = maxY;
             linesScale = scale;
             linesOriginX = originX;
             linesOriginY = originY;
             linesMode = mode;
             linesAlways = always;
          }

          return snapLines;
       }

       private bool LinesMissing() {
          return horizontalLines == null || verticalLines == null;
       }

       /// <summary>
       /// Tries three passes in order, returning after the first that finds anything. Points come
       /// first within snapRadius·√2, then grid lines within snapRadius, then crossings of target
       /// lines with grid lines. Each hit shifts position by the offset that moves the target onto
       /// the grid feature, and the nearest hit wins.
       /// </summary>
       public override System.Drawing.PointF
       Snap(System.Drawing.PointF position, List<System.Drawing.PointF> targetPoints, List<Segment> targetLines, Alignment2 side) {
          if (targetPoints == null) throw new ArgumentNullException("targetPoints");
          if (targetLines == null) throw new ArgumentNullException("targetLines");
          if (snapStyle == null) throw new NullReferenceException("_snapStyle");
          // Turns the screen-space snapRadius into world units by dividing by the scale of the
          // last line build.
          var inverseScale = 1 / linesScale;
          var result = position;
          var bestDistance = float.MaxValue;
          // Points use a radius √2 larger than lines. For example snapRadius 5 at scale 2 gives
          // 2.5 world units for lines and about 3.54 for points.
          float pointRadius = (float) (inverseScale * snapRadius * GeometryMath.Sqrt2);
          var pointRadiusSquared = pointRadius * pointRadius;
          var bothLines = snapStyle[side] == ChannelMode.Left2;
          var withPoints = snapStyle[side] == ChannelMode.Right2;
          // Point snapping runs only when the side's style is Left2 or Right2 and grid points have
          // been built. It compares squared distances, so no square root is taken.
          if (gridPoints != null && (bothLines | withPoints)) {
             foreach (var target in targetPoints) {
                foreach (var gridPoint in gridPoints) {
                   var dx = gridPoint.X - target.X;
                   var dy = gridPoint.Y - target.Y;
                   var distanceSquared = dx * dx + dy * dy;
                   if (distanceSquared < pointRadiusSquared && distanceSquared < bestDistance) {
                      result = new System.Drawing.PointF(position.X + dx, position.Y + dy);
                      bestDistance = distanceSquared;
                   }
                }
             }
          }

          // Any point hit takes priority and skips line snapping entirely.
          if (bestDistance != float.MaxValue) return result;
          var lineRadius = (float) (inverseScale * snapRadius);
          var lineRadiusSquared = lineRadius * lineRadius;
          var lines = new List<Segment>();
          // Gathers the grid lines that the side's style allows. The same list serves both the
          // nearest-line pass and the crossing pass.
          if (horizontalLines != null && snapStyle[side] == ChannelMode.Top | bothLines | withPoints) lines.AddRange(horizontalLines);
          if (verticalLines != null && snapStyle[side] == ChannelMode.Bottom | bothLines | withPoints) lines.AddRange(verticalLines);
          foreach (var target in targetPoints) {
             foreach (var line in lines) {
                var start = line.Start;
                // Quick rejection: a vertical line whose X lies more than lineRadius from the
                // target is skipped, and a horizontal one likewise on Y. This avoids the segment
                // distance call for most lines.
                if (start.X != line.End.X ||
                    (start.X - lineRadius <= target.X && start.X + lineRadius >= target.X)) {
                   if (start.Y != line.End.Y ||
                       (start.Y - lineRadius <= target.Y && start.Y + lineRadius >= target.Y)) {
                      var offset = global::Geometry.GeometryMath.ClosestOffsetToSegment(target, start, line.End);
                      var distanceSquared = offset.X * offset.X + offset.Y * offset.Y;
                      if (distanceSquared < lineRadiusSquared && distanceSquared < bestDistance) {
                         result = new System.Drawing.PointF(position.X - offset.X, position.Y - offset.Y);
                         bestDistance = distanceSquared;
                      }
                   }
                }
             }
          }

          if (bestDistance != float.MaxValue) return result;
          // Only reached when no point or line hit was found. It snaps where a moving edge crosses
          // a grid line within lineRadius.
          foreach (var targetLine in targetLines) {
             foreach (var line in lines) {
                var offset = GeometryMath.SegmentIntersection(targetLine.Start, targetLine.End, line.Start, line.End);
                if (float.IsNaN(offset.X) || float.IsNaN(offset.X)) continue;
                var distanceSquared = offset.X * offset.X + offset.Y * offset.Y;
                if (distanceSquared >= lineRadiusSquared || distanceSquared >= bestDistance) continue;
                result = new System.Drawing.PointF(position.X + offset.X, position.Y + offset.Y);
                bestDistance = distanceSquared;
             }
          }

          return result;
       }

       /// <summary>
       /// Signed distance from the given edges to the nearest crossing grid line within
       /// snapRadius/scale, or 0 if none. It reads the cached line lists directly, so
       /// BuildGridLines must have run.
       /// </summary>
       public override double Distance(List<Segment> edges, Alignment2 side) {
          var inverseScale = 1 / linesScale;
          var result = double.NaN;
          var lines = new List<Segment>();
          if (snapStyle[side] == ChannelMode.Top || snapStyle[side] == ChannelMode.Left2 || snapStyle[side] == ChannelMode.Right2) lines.AddRange(horizontalLines);
          if (snapStyle[side] == ChannelMode.Bottom || snapStyle[side] == ChannelMode.Left2 || snapStyle[side] == ChannelMode.Right2) lines.AddRange(verticalLines);
          foreach (var edge in edges) {
             foreach (var line in lines) {
                var offset = GeometryMath.SegmentIntersection(edge.Start, edge.End, line.Start, line.End);
                if (float.IsNaN(offset.X) ||
                    float.IsNaN(offset.X)) continue;
                // The sign is that of the cross product of the edge direction and the offset, so
                // it tells on which side of the edge the crossing lies.
                var signedDistance = (float) Math.Sqrt(offset.X * offset.X + offset.Y * offset.Y) * Math.Sign((edge.End.X - edge.Start.X) * offset.Y - (edge.End.Y - edge.Start.Y) * offset.X);
                if (!(Math.Abs(signedDistance) < inverseScale * snapRadius)) continue;
                if (double.IsNaN(result) || Math.Abs(signedDistance) < Math.Abs(result)) result = signedDistance;
             }
          }

          // 0 means no grid line was close enough.
          if (double.IsNaN(result)) result = 0;
          return result;
       }

       /// <summary>
       /// For each edge it measures how far past or short of the edge's end point the extended edge
       /// meets a grid line. The nearest value within snapRadius·√2/scale is returned, or 0 if
       /// none.
       /// </summary>
       public override double Angle(List<Segment> edges, bool normalize, Alignment2 side) {
          var inverseScale = 1 / linesScale;
          var result = float.NaN;
          var shortest = float.NaN;
          foreach (var edge in edges) {
             // Length of the shortest edge, used below to scale every distance to a common edge
             // length.
             var length = (float) Math.Sqrt((edge.End.X - edge.Start.X) * (edge.End.X - edge.Start.X) + (edge.End.Y - edge.Start.Y) * (edge.End.Y - edge.Start.Y));
             if (float.IsNaN(shortest) || length < shortest) shortest = length;
          }

          var lines = new List<Segment>();
          if (snapStyle[side] == ChannelMode.Top || snapStyle[side] == ChannelMode.Left2 || snapStyle[side] == ChannelMode.Right2) lines.AddRange(horizontalLines);
          if (snapStyle[side] == ChannelMode.Bottom || snapStyle[side] == ChannelMode.Left2 || snapStyle[side] == ChannelMode.Right2) lines.AddRange(verticalLines);
          foreach (var edge in edges) {
             foreach (var line in lines) {
                // Crosses the infinite line through the edge start, in the edge's direction, with
                // the grid line, and measures the offset from the edge's end point.
                var crossing = Geometry.IntersectSegmentLine(edge.Start.X, edge.Start.Y, new Angle2(edge.End.Y - edge.Start.Y, edge.End.X - edge.Start.X), line.Start.X, line.Start.Y, line.End.X,
                   line.End.Y);
                var offset = new System.Drawing.PointF(crossing.X - edge.End.X, crossing.Y - edge.End.Y);
                if (float.IsNaN(offset.X) ||
                    float.IsNaN(offset.X)) continue;
                var distance = (float) Math.Sqrt(offset.X * offset.X + offset.Y * offset.Y);
                // With normalize, the distance is scaled by shortest/length. For example, on an
                // edge twice the shortest length a crossing 4 units away counts as 2.
                if (normalize) distance *= shortest / (float) Math.Sqrt((edge.End.X - edge.Start.X) * (edge.End.X - edge.Start.X) + (edge.End.Y - edge.Start.Y) * (edge.End.Y - edge.Start.Y));
                // A crossing that projects before the end point (parameter below 1) gives a
                // negative distance.
                if (global::Geometry.GeometryMath.ProjectionParameter(crossing.X, crossing.Y, edge.Start.X, edge.Start.Y, edge.End.X, edge.End.Y) < 1) distance *= -1;
                if (!(Math.Abs(distance) < inverseScale * snapRadius * GeometryMath.Sqrt2)) continue;
                if (float.IsNaN(result) || Math.Abs(distance) < Math.Abs(result)) result = distance;
             }
          }

          if (float.IsNaN(result)) result = 0;
          return result;
       }

       /// <summary>
       /// Finds the smallest angle correction that brings an edge onto a multiple of the side's
       /// angle step within its tolerance. The step must be positive or the candidate loop never
       /// ends.
       /// </summary>
       public override Angle2 Vector(List<Segment> edges, Alignment2 side) {
          var result = new Angle2();
          foreach (var edge in edges) {
             var direction = new Angle2(edge.End.Y - edge.Start.Y, edge.End.X - edge.Start.X);
             // For example with step 45° and tolerance 5°, an edge at 43° gets deviation 45 − 43 =
             // 2° from the 45° candidate.
             for (var candidate = -180.0; candidate < 180.0; candidate += angleSteps[side].Degrees) {
                var deviation = new Angle2(candidate - direction.Degrees);
                if (!(Math.Abs(deviation.Degrees) <= angleTolerances[side].Degrees)) continue;
                if (result.IsEmpty || Math.Abs(deviation.Degrees) < Math.Abs(result.Degrees)) result = deviation;
             }
          }

          // No candidate within tolerance yields a zero correction.
          if (result.IsEmpty) result.Degrees = 0;
          return result;
       }

       /// <summary>
       /// The step from the last build, which can differ from Spacing after adaptive scaling.
       /// </summary>
       public float GetStepSize() {
          return step;
       }

       /// <summary>
       /// The snap radius in world units for the last line build.
       /// </summary>
       public override double Weight() {
          return snapRadius / linesScale;
       }

       /// <summary>
       /// Builds a scale bar one grid step long from paths: a bar, two arrowheads and a text label
       /// showing the step in the given unit. It uses the cached line range, origin and step, so
       /// BuildGridLines must run first.
       /// </summary>
       public List<System.Drawing.Drawing2D.GraphicsPath> BuildLabels(float barHeight, float positionY, float offsetY, float margin, float arrowSize, float textOffset, System.Drawing.Font font, double unitFactor, string unitName) {
          var paths = new List<System.Drawing.Drawing2D.GraphicsPath>();
          // Same density rule as the grid builds: with always off and cells under 10 units on
          // screen, no bar is drawn.
          if (linesAlways || spacing * linesScale >= 10) {
             // Places the bar at the first aligned grid line at or after linesMinX. For example
             // min 3.5, origin 1 and step 1 gives 3, which is raised to 4.
             var start = linesMinX - (linesMinX - linesOriginX) % step;
             while (start < linesMinX) start += step;
             while (start > linesMinX + step) start -= step;
             var bar = new System.Drawing.Drawing2D.GraphicsPath();
             // The bar is shortened by margin plus arrow size at each end. For example step 10,
             // margin 1 and arrow 2 gives a bar from start+3 that is 4 wide, centred vertically on
             // positionY+offsetY.
             bar.AddRectangle(new System.Drawing.RectangleF(start + margin + arrowSize, positionY + offsetY - barHeight / 2f, step - 2f * (margin + arrowSize), barHeight));
             paths.Add(bar);
             // Triangle with its tip at start+margin and its base arrowSize further right,
             // spanning ±arrowSize vertically; the right arrow mirrors it at the other end.
             var leftArrow = new System.Drawing.Drawing2D.GraphicsPath();
             leftArrow.AddLine(start + margin, positionY + offsetY, start + margin + arrowSize, positionY + offsetY - arrowSize);
             leftArrow.AddLine(start + margin + arrowSize, positionY + offsetY - arrowSize, start + margin + arrowSize, positionY + offsetY + arrowSize);
             leftArrow.CloseFigure();
             paths.Add(leftArrow);
             var rightArrow = new System.Drawing.Drawing2D.GraphicsPath();
             rightArrow.AddLine(start + step - margin, positionY + offsetY, start + step - margin - arrowSize, positionY + offsetY - arrowSize);
             rightArrow.AddLine(start + step - margin - arrowSize, positionY + offsetY - arrowSize, start + step - margin - arrowSize, positionY + offsetY + arrowSize);
             rightArrow.CloseFigure();
             paths.Add(rightArrow);
             var label = new System.Drawing.Drawing2D.GraphicsPath();
             // Text is step times unitFactor, with at most two decimals, then the unit name. For
             // example step 0.5 and factor 1000 gives "500 " followed by the unit.
             label.AddString((step * unitFactor).ToString("0.##") + " " + unitName, font.FontFamily, (int) font.Style, font.Size, new System.Drawing.PointF(), System.Drawing.StringFormat.GenericDefault);
             // Mirrors the glyph outlines about the x axis before they are positioned.
             var flip = new System.Drawing.Drawing2D.Matrix();
             flip.Scale(1f, -1f);
             label.Transform(flip);
             var bounds = label.GetBounds();
             var shift = new System.Drawing.Drawing2D.Matrix();
             // Centres the label horizontally over the bar and puts its top edge textOffset from
             // the bar's centre line.
             shift.Translate(start + step / 2f - bounds.Left - bounds.Width / 2f, positionY + offsetY + textOffset - bounds.Top);
             label.Transform(shift);
             paths.Add(label);
          }

          return paths;
       }
    }

    /// <summary>
    /// Upper and lower limit values with separate enable flags and an overall IsActive switch.
    /// </summary>
    class ScaleLimits {
       /// <summary>
       /// Static and writable, so changing them affects later constructors and Reset calls.
       /// </summary>
       public static double
       DefaultUpperLimit = 8,
       DefaultLowerLimit = 3;

       double upperLimit, lowerLimit;
       bool upperLimitEnabled, lowerLimitEnabled, isActive;

       public ScaleLimits() {
          isActive = false;
          upperLimit = DefaultUpperLimit;
          lowerLimit = DefaultLowerLimit;
       }

       public double UpperLimit {
          get { return upperLimit; }
          set { upperLimit = value; }
       }

       public double LowerLimit {
          get { return lowerLimit; }
          set { lowerLimit = value; }
       }

       public bool IsActive {
          get { return isActive; }
          set { isActive = value; }
       }

       public bool LowerLimitEnabled {
          get { return lowerLimitEnabled; }
          set { lowerLimitEnabled = value; }
       }

       public bool UpperLimitEnabled {
          get { return upperLimitEnabled; }
          set { upperLimitEnabled = value; }
       }

       /// <summary>
       /// Copies every field, including IsActive, into target.
       /// </summary>
       public void CopyTo(ScaleLimits target) {
          target.isActive = isActive;
          target.lowerLimit = lowerLimit;
          target.upperLimit = upperLimit;
          target.lowerLimitEnabled = lowerLimitEnabled;
          target.upperLimitEnabled = upperLimitEnabled;
       }

       /// <summary>
       /// Limits count as equal only when they differ by less than double.Epsilon, the smallest
       /// positive double, which in effect means exact equality.
       /// </summary>
       public bool IsEqualTo(ScaleLimits other) {
          return isActive == other.isActive && Math.Abs(upperLimit - other.upperLimit) < double.Epsilon && Math.Abs(lowerLimit - other.lowerLimit) < double.Epsilon && lowerLimitEnabled == other.lowerLimitEnabled && upperLimitEnabled == other.upperLimitEnabled;
       }

       /// <summary>
       /// Each read gets the field's current value as its last argument, and keys are built from
       /// the prefix plus the property name.
       /// </summary>
       public void ReadState(Persistence2.IValueStore source, string prefix) {
          upperLimit = SettingsExtensions.Read(source, prefix, "UpperLimit", upperLimit);
          lowerLimit = SettingsExtensions.Read(source, prefix, "LowerLimit", lowerLimit);
          upperLimitEnabled = SettingsExtensions.Read(source, prefix, "UpperLimitEnabled", upperLimitEnabled);
          lowerLimitEnabled = SettingsExtensions.Read(source, prefix, "LowerLimitEnabled", lowerLimitEnabled);
          isActive = SettingsExtensions.Read(source, prefix, "IsActive", isActive);
       }

       /// <summary>
       /// Writes the same five keys that ReadState reads.
       /// </summary>
       public void WriteState(Persistence2.IValueStore target, string prefix) {
          SettingsExtensions.Write(target, prefix, "UpperLimit", upperLimit);
          SettingsExtensions.Write(target, prefix, "LowerLimit", lowerLimit);
          SettingsExtensions.Write(target, prefix, "UpperLimitEnabled", upperLimitEnabled);
          SettingsExtensions.Write(target, prefix, "LowerLimitEnabled", lowerLimitEnabled);
          SettingsExtensions.Write(target, prefix, "IsActive", isActive);
       }

       /// <summary>
       /// Restores the default limits and disables both of them, but leaves IsActive as it is.
       /// </summary>
       public void Reset() {
          upperLimit = DefaultUpperLimit;
          lowerLimit = DefaultLowerLimit;
          upperLimitEnabled = false;
          lowerLimitEnabled = false;
       }    
    }
}
