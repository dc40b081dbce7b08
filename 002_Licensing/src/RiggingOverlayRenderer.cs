/*
 * Draws a side-view overlay of one sound source onto a GDI+ surface: element outlines, aim lines,
 * a reference point, pinpoint markers and, on request, dimension annotations, plus a separate
 * height-limit band. DrawPinpoint is the main entry point. It turns the surface's current x scale
 * into a world-units-per-pixel factor, builds the element paths, and calls the private helpers in
 * a fixed order. Those helpers share one pen and one brush, recolouring them between steps, so a
 * colour set by one step carries into the next unless it is reset. TryGetTopEdge matches the last
 * element's outline paths to its placed paths by index to find a shallow lowest edge and its
 * angle, which DrawDimensions labels and marks with an arc. Theme colours are read once, in the
 * static constructor.
 */
using BRASATRA.Focus;
using BRASATRA.Focus.Model;
using BRASATRA.SoundSources.DllInterfaceTypes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Licensing
{
    internal static class RiggingOverlayRenderer
    {
        /// <summary>
        /// Bit flags that can be combined with OR: Dimensions turns on DrawDimensions, and
        /// Alternate makes DrawPaths draw separate outline and fill paths with the outline in the
        /// Selected highlight state.
        /// </summary>
        [Flags]
        public enum OverlayOptions
        {
            None = 0,
            Dimensions = 1,
            Alternate = 2
        }

        /// <summary>
        /// Each paint is read from ThemeManager.CurrentTheme once, when the class is first used, so
        /// a theme change made after that is not reflected here.
        /// </summary>
        private static readonly s4dti.IPaint ForegroundColor;
        private static readonly s4dti.IPaint PinpointOutlineColor;
        private static readonly s4dti.IPaint PinpointBackgroundColor;
        private static readonly s4dti.IPaint SoundSourceOutlineColor;
        private static readonly s4dti.IPaint SoundSourceBackgroundColor;
        private static readonly s4dti.IPaint HeightLimitOutlineColor;
        private static readonly s4dti.IPaint HeightLimitSatisfiedColor;
        private static readonly s4dti.IPaint HeightLimitViolatedColor;
        private static readonly s4dti.IPaint MouseHandleLineColor;
        private static readonly s4dti.IPaint SelectedBackgroundColor;
        private static readonly s4dti.IPaint SelectedOutlineColor;
        private static readonly s4dti.IPaint PrimaryPinpointOutlineColor;
        private static readonly s4dti.IPaint PrimaryPinpointBackgroundColor;
        private static readonly s4dti.IPaint SecondaryPinpointOutlineColor;
        private static readonly s4dti.IPaint SecondaryPinpointBackgroundColor;
        private static readonly s4dti.IPaint AngleColor;

        /// <summary>
        /// SelectedBackgroundColor and SelectedOutlineColor use the same theme keys as the
        /// sound-source colours; they differ only in DrawPaths, which indexes Fill with
        /// HighlightState.Selected rather than None.
        /// </summary>
        static RiggingOverlayRenderer()
        {
            ForegroundColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            PinpointOutlineColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointOutline");
            PinpointBackgroundColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointBackground");
            SoundSourceOutlineColor = ThemeManager.CurrentTheme.GetColor("Rigging_SoundSource_OutlineColor");
            SoundSourceBackgroundColor = ThemeManager.CurrentTheme.GetColor("Rigging_SoundSource_BackgroundColor");
            HeightLimitOutlineColor = ThemeManager.CurrentTheme.GetColor("HeightLimitOutline");
            HeightLimitSatisfiedColor = ThemeManager.CurrentTheme.GetColor("HeightLimitSatisfied");
            HeightLimitViolatedColor = ThemeManager.CurrentTheme.GetColor("HeightLimitViolated");
            MouseHandleLineColor = ThemeManager.CurrentTheme.GetColor("SideView_MouseHandleLine_Color");
            SelectedBackgroundColor = ThemeManager.CurrentTheme.GetColor("Rigging_SoundSource_BackgroundColor");
            SelectedOutlineColor = ThemeManager.CurrentTheme.GetColor("Rigging_SoundSource_OutlineColor");
            PrimaryPinpointOutlineColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointOutlinePrimary");
            PrimaryPinpointBackgroundColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointBackgroundPrimary");
            SecondaryPinpointOutlineColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointOutlineSecondary");
            SecondaryPinpointBackgroundColor = ThemeManager.CurrentTheme.GetColor("ColorPinpointBackgroundSecondary");
            AngleColor = ThemeManager.CurrentTheme.GetColor("Rigging_AngleColor");
        }

        /// <summary>
        /// Returns without drawing for any source that is not a LoudspeakerSource,
        /// IEditableSoundSource or ExternalSourceAdapter. Any exception raised while drawing is
        /// caught and discarded, so drawing simply stops at the step that threw.
        /// </summary>
        public static void DrawPinpoint(ISoundSourceItem source, Graphics graphics, OverlayOptions options)
        {
            if ((!(source is LoudspeakerSource)) && (!(source is IEditableSoundSource)) && (!(source is ExternalSourceAdapter)))
            {
                return;
            }

            try
            {
                // Elements[0] is the x scale of the current transform in pixels per world unit, so
                // its inverse is world units per pixel. At 50 px per unit, scale is 0.02, which
                // gives a pen width of one pixel. Abs keeps the value positive when the x axis is
                // mirrored.
                float scale = Math.Abs(1f / graphics.Transform.Elements[0]);
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                // Multiplying by world units per pixel keeps the marker the same size on screen at
                // every zoom: a setting of 4 becomes 0.08 units at scale 0.02.
                float pinpointRadius = MainForm.Settings2.PinpointRadius * scale;

                // Matrix.Translate and Rotate prepend by default, so a point is first rotated by
                // Start.Vertical about the origin and then moved by End.Z along y. Aim lines, the
                // reference point and pinpoints go through this matrix; the element paths do not.
                Matrix transform = new Matrix();
                transform.Translate(0f, (float)source.End.Z);
                transform.Rotate((float)source.Start.Vertical.Degrees);

                // These paths are already placed at End.X and End.Y and are drawn as they are.
                // DrawDimensions later measures them as well.
                List<GraphicsPath> paths = source.BuildPaths(source.End.X, source.End.Y, false);
                List<GraphicsPath> selectedPaths = null;
                List<GraphicsPath> otherPaths = null;
                // Outline and fill paths are built only in Alternate mode. Otherwise both stay
                // null, and DrawPaths does not read them.
                if ((options & OverlayOptions.Alternate) != 0)
                {
                    selectedPaths = source.BuildOutline(source.End.X, source.End.Y);
                    otherPaths = source.BuildFill(source.End.X, source.End.Y);
                }

                // The pen is one pixel wide (see scale). Pen and brush are reused by every step
                // below, so the order of the steps and the colour assignments between them matter.
                using (Pen pen = new Pen(SoundSourceOutlineColor.Fill[s4dr.HighlightState.None], scale))
                {
                    using (SolidBrush brush = new SolidBrush(SoundSourceBackgroundColor.Fill[s4dr.HighlightState.None]))
                    {
                        // For a LoudspeakerSource, DrawAimLines sets pen.Color to the mouse-handle
                        // line colour, and that colour stays on the pen for DrawPaths.
                        DrawAimLines(graphics, pen, source, transform);

                        DrawPaths(graphics, pen, brush, options, paths, selectedPaths, otherPaths);

                        // The reference point uses the primary pinpoint fill, so the brush is
                        // recoloured after DrawPaths, which in Alternate mode leaves the Selected
                        // colours on it.
                        brush.Color = PrimaryPinpointBackgroundColor.Fill[s4dr.HighlightState.None];
                        DrawReferencePoint(graphics, brush, source, transform, pinpointRadius);

                        // The pen and brush are reset to the default pinpoint colours. The same
                        // colours are also passed by value into the context so DrawPinpoints can
                        // restore them after drawing a primary or secondary marker.
                        pen.Color = PinpointOutlineColor.Fill[s4dr.HighlightState.None];
                        brush.Color = PinpointBackgroundColor.Fill[s4dr.HighlightState.None];
                        DrawPinpoints(new DrawingContext(graphics, pen, brush, transform, pinpointRadius, PinpointOutlineColor.Fill[s4dr.HighlightState.None], PinpointBackgroundColor.Fill[s4dr.HighlightState.None]), source);

                        // Runs last so its extension lines and labels are drawn over the shapes;
                        // it changes the pen's dash style and width as it goes.
                        DrawDimensions(graphics, pen, brush, scale, options, source, paths);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills a band from the lower to the upper limit across x from -100 to 100, in the
        /// satisfied or violated colour, and outlines both limits. A disabled side falls back to 0
        /// or 1000. For example, with lower 2, upper disabled and a source whose bounds bottom is
        /// 1.5, the band spans 2 to 1000 and is drawn in the violated colour.
        /// </summary>
        public static void DrawHeightLimit(ScaleLimits limits, ISoundSourceItem source, Graphics graphics)
        {
            // Nothing is drawn when the limits are inactive or neither side is enabled.
            if (!limits.IsActive || (!limits.LowerLimitEnabled && !limits.UpperLimitEnabled))
            {
                return;
            }

            SurfaceGeometry bounds = SystemGeometry.GetBounds(source, 0.01, 0d);

            float lower = 0f;
            float upper = 1000f;
            bool violated = false;

            if (limits.LowerLimitEnabled)
            {
                lower = (float)limits.LowerLimit;
                violated = bounds.Bottom < limits.LowerLimit;
            }

            if (limits.UpperLimitEnabled)
            {
                upper = (float)limits.UpperLimit;
                // The upper check is OR-ed in so a violation already found at the lower limit is
                // kept.
                violated = violated || bounds.Top > limits.UpperLimit;
            }

            // The width is divided by the pixels-per-unit scale, so the setting gives the same
            // on-screen line width at every zoom.
            using (Pen pen = new Pen(HeightLimitOutlineColor.Color, MainForm.Settings2.HeightLimitPenWidth / Math.Abs(graphics.Transform.Elements[0])))
            using (SolidBrush brush = new SolidBrush(violated ? HeightLimitViolatedColor.Color : HeightLimitSatisfiedColor.Color))
            {
                // With Y set to lower and Height set to upper - lower, the rectangle's Top is the
                // lower limit and its Bottom is the upper limit, and both get a line.
                RectangleF area = new RectangleF(-100f, lower, 200f, upper - lower);
                graphics.FillRectangle(brush, area);
                graphics.DrawLine(pen, area.Left, area.Top, area.Right, area.Top);
                graphics.DrawLine(pen, area.Left, area.Bottom, area.Right, area.Bottom);
            }
        }

        /// <summary>
        /// Grows the rectangle by a margin on each side, with top meaning larger Y. For example,
        /// (0,0,10,5) with top 1, right 2, bottom 3 and left 4 becomes (-4,-3,16,9), spanning x
        /// -4..12 and y -3..6.
        /// </summary>
        public static void InflateBounds(ref RectangleF bounds, float top, float right, float bottom, float left)
        {
            bounds.Height += top + bottom;
            bounds.Width += right + left;
            bounds.X -= left;
            bounds.Y -= bottom;
        }

        /// <summary>
        /// Finds, on the last element's outline, the segment with the smallest Y that is at least
        /// 0.1 long and within 30 degrees of horizontal. It returns that segment's endpoints from
        /// the placed paths and their angle in degrees. Non-looping sources return false with angle
        /// 0 and an edge of two default points.
        /// </summary>
        public static bool TryGetTopEdge(ISoundSourceItem source, out double angle, out PointF[] edge)
        {
            bool result = false;
            angle = 0;
            edge = new PointF[2];

            if (!source.IsLooping)
            {
                return false;
            }

            // Local and placed paths are read at the same pathIndex and point index, so both lists
            // must have the same paths with the same point order.
            List<GraphicsPath> localPaths = GetLocalElementPaths(source);
            List<GraphicsPath> placedPaths = GetPlacedElementPaths(source);

            // Shared across all paths, so a single best edge wins over the whole outline; on equal
            // Y the earlier candidate is kept.
            double lowestY = double.MaxValue;

            for (int pathIndex = 0; pathIndex < localPaths.Count; pathIndex++)
            {
                GraphicsPath path = localPaths[pathIndex];

                // Rightmost and leftmost vertices are found per path; on equal X the vertex with
                // the smaller Y is chosen.
                int rightmost = 0;
                int leftmost = 0;

                for (int pointIndex = 0; pointIndex < path.PathPoints.Length; pointIndex++)
                {
                    PointF point = path.PathPoints[pointIndex];
                    PointF rightmostPoint = path.PathPoints[rightmost];
                    PointF leftmostPoint = path.PathPoints[leftmost];
                    // Comparing the difference with double.Epsilon only accepts X values that are
                    // exactly equal.
                    if (point.X > rightmostPoint.X || (Math.Abs(point.X - rightmostPoint.X) < double.Epsilon && point.Y < rightmostPoint.Y))
                    {
                        rightmost = pointIndex;
                    }

                    if (point.X < leftmostPoint.X || (Math.Abs(point.X - leftmostPoint.X) < double.Epsilon && point.Y < leftmostPoint.Y))
                    {
                        leftmost = pointIndex;
                    }
                }

                // C# % can return a negative value, so the previous index adds the length and
                // takes the remainder again: with rightmost 0 and 5 points, (-1 % 5) is -1, plus 5
                // gives 4, and 4 % 5 is 4.
                int next = (rightmost + 1) % path.PathPoints.Length;
                int previous = (((rightmost - 1) % path.PathPoints.Length) + path.PathPoints.Length) % path.PathPoints.Length;

                PointF nextPoint = path.PathPoints[next];
                PointF previousPoint = path.PathPoints[previous];
                // The walk from the rightmost vertex heads toward whichever neighbour has the
                // smaller Y, going forward when the two are equal, so it follows the lower-Y side
                // of the outline toward the leftmost vertex.
                bool walkBackwards = nextPoint.Y > previousPoint.Y;

                int current = rightmost;

                // Each step examines the segment from current to its neighbour. The loop stops
                // after the segment that reaches the leftmost vertex, so that segment is included.
                while (true)
                {
                    int following = (current + 1) % path.PathPoints.Length;
                    int preceding = (((current - 1) % path.PathPoints.Length) + path.PathPoints.Length) % path.PathPoints.Length;

                    int neighbour = (walkBackwards ? preceding : following);

                    PointF currentPoint = path.PathPoints[current];
                    PointF neighbourPoint = path.PathPoints[neighbour];

                    double length = Math.Sqrt((currentPoint.X - neighbourPoint.X) * (currentPoint.X - neighbourPoint.X) + (currentPoint.Y - neighbourPoint.Y) * (currentPoint.Y - neighbourPoint.Y));
                    double deltaX = currentPoint.X - neighbourPoint.X;
                    // Absolute angle in degrees of the segment seen from the neighbour. Segments
                    // running right-to-left score near 0, while those doubling back score near 180
                    // and are rejected. For example, current (2, 0.5) and neighbour (1, 0) give
                    // about 26.57 degrees and a length of about 1.118, which is accepted.
                    double slope = Math.Abs(Math.Atan2(currentPoint.Y - neighbourPoint.Y, deltaX) * 360 / 2 / Math.PI);
                    double edgeY = Math.Min(currentPoint.Y, neighbourPoint.Y);

                    if (length >= 0.1 && slope <= 30 && edgeY < lowestY)
                    {
                        result = true;
                        lowestY = edgeY;
                        // The endpoints come from the placed paths, so the marker is drawn where
                        // the element is shown, while selection used the local outline.
                        edge[0] = placedPaths[pathIndex].PathPoints[current];
                        edge[1] = placedPaths[pathIndex].PathPoints[neighbour];

                        double edgeDeltaX = edge[0].X - edge[1].X;
                        double edgeDeltaY = edge[0].Y - edge[1].Y;

                        // Computed from the placed points, so it includes the placement rotation.
                        // When edge[0] lies to the right, the angle is negative if edge[0] is the
                        // lower point; DrawDimensions uses the sign to choose which end gets the
                        // arc.
                        angle = Math.Atan2(edgeDeltaY, edgeDeltaX) * 360 / 2 / Math.PI;
                    }

                    if (neighbour == leftmost)
                    {
                        break;
                    }

                    current = neighbour;
                }
            }

            return result;
        }

        /// <summary>
        /// Pools the points of every path. For each bound value, it picks the point lying within
        /// 0.005 of it that has the smallest other coordinate. For example, with top = 3, the
        /// points (1, 3.002) and (0.5, 2.998) both qualify, and topPoint is (0.5, 2.998). If no
        /// point lies within tolerance of a bound, its index stays -1 and reading points[-1] throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static void FindExtremePoints(List<GraphicsPath> paths, float top, float bottom, float left, float right, out PointF topPoint, out PointF bottomPoint, out PointF leftPoint, out PointF rightPoint)
        {
            int topIndex = -1;
            int bottomIndex = -1;
            int leftIndex = -1;
            int rightIndex = -1;

            float topX = float.MaxValue;
            float bottomX = float.MaxValue;
            float leftY = float.MaxValue;
            float rightY = float.MaxValue;

            List<PointF> points = new List<PointF>();

            foreach (GraphicsPath path in paths)
            {
                points.AddRange(path.PathPoints);
            }

            for (int index = 0; index < points.Count; index++)
            {
                PointF point = points[index];

                if (point.Y > top - 0.005 && point.Y < top + 0.005 && point.X < topX)
                {
                    topX = point.X;
                    topIndex = index;
                }

                if (point.Y > bottom - 0.005 && point.Y < bottom + 0.005 && point.X < bottomX)
                {
                    bottomX = point.X;
                    bottomIndex = index;
                }

                if (point.X > left - 0.005 && point.X < left + 0.005 && point.Y < leftY)
                {
                    leftY = point.Y;
                    leftIndex = index;
                }

                if (point.X > right - 0.005 && point.X < right + 0.005 && point.Y < rightY)
                {
                    rightY = point.Y;
                    rightIndex = index;
                }
            }

            topPoint = points[topIndex];
            bottomPoint = points[bottomIndex];
            leftPoint = points[leftIndex];
            rightPoint = points[rightIndex];
        }

        /// <summary>
        /// Draws aim lines in three ways. A loudspeaker gets one 100-unit line. An editable source
        /// gets a 100-unit line per placed track item, where its flag is set. An external adapter
        /// gets a 999-unit line per element, where ShowAimLines is set. All lines go through the
        /// rotate-then-translate matrix from DrawPinpoint.
        /// </summary>
        private static void DrawAimLines(Graphics graphics, Pen pen, ISoundSourceItem source, Matrix transform)
        {
            if (source is LoudspeakerSource)
            {
                LoudspeakerSource loudspeaker = source as LoudspeakerSource;

                PointF[] starts = new PointF[1];
                PointF[] ends = new PointF[1];

                PointF start = new PointF((-(float)loudspeaker.Origin.Definition.Origin[1]), ((float)loudspeaker.Origin.Definition.Origin[2]));

                starts[0] = start;

                // The line runs 100 units along +x before transformation, so after the matrix's
                // rotation it points along Start.Vertical.
                PointF end = new PointF(start.X + 100, start.Y);

                ends[0] = end;

                transform.TransformPoints(starts);
                transform.TransformPoints(ends);

                // The shared pen is recoloured here and not restored, which affects DrawPaths
                // afterwards.
                pen.Color = MouseHandleLineColor.Color;
                graphics.DrawLine(pen, starts[0], ends[0]);
            }
            else if (source is IEditableSoundSource)
            {
                IEditableSoundSource editable = source as IEditableSoundSource;
                List<bool> flags = editable.Flags;

                // Only items before Track.Index are treated as placed. Flags is indexed in
                // parallel with them, so it needs at least Track.Index entries.
                if (editable.Track.Index > 0)
                {
                    List<PointF> startList = new List<PointF>();
                    List<PointF> endList = new List<PointF>();
                    for (int index = 0; index < editable.Track.Index; index++)
                    {
                        // Each anchor is projected onto the X–Z plane, and the line end is 100
                        // units along that item's vertical angle.
                        PointF start = new PointF((float)editable.Track.Items[index].Anchor.X, (float)editable.Track.Items[index].Anchor.Z);
                        startList.Add(start);

                        PointF end = new PointF(start.X + (float)(100 * editable.Track.Items[index].Start.Vertical.Cosine), start.Y + (float)(100 * editable.Track.Items[index].Start.Vertical.Sine));
                        endList.Add(end);
                    }

                    PointF[] starts = startList.ToArray();
                    PointF[] ends = endList.ToArray();

                    transform.TransformPoints(starts);
                    transform.TransformPoints(ends);

                    // A separate pen keeps the caller's pen colour unchanged on this path while
                    // keeping its width.
                    Pen aimPen = new Pen(MouseHandleLineColor.Color, pen.Width);
                    for (int index = 0; index < starts.Length; index++)
                    {
                        if (flags[index])
                        {
                            graphics.DrawLine(aimPen, starts[index], ends[index]);
                        }
                    }
                }
            }
            else if (source is ExternalSourceAdapter)
            {
                ExternalSourceAdapter adapter = source as ExternalSourceAdapter;

                List<s3.Point3D> positions = adapter.ElementPositions;
                // ElementAngles, ShowAimLines and ElementPositions are indexed in parallel. The
                // angles are passed straight to Math.Cos and Math.Sin, so they are read as
                // radians.
                List<double> angles = adapter.ElementAngles;
                List<bool> visible = adapter.ShowAimLines;

                PointF[] starts = new PointF[positions.Count];
                PointF[] ends = new PointF[positions.Count];

                for (int index = 0; index < positions.Count; index++)
                {
                    starts[index] = new PointF((float)positions[index][0], (float)positions[index][2]);
                    double endX = positions[index][0] + 999 * Math.Cos(angles[index]);
                    double endY = positions[index][2] + 999 * Math.Sin(angles[index]);

                    ends[index] = new PointF((float)endX, (float)endY);
                }

                transform.TransformPoints(starts);
                transform.TransformPoints(ends);

                for (int index = 0; index < starts.Length; index++)
                {
                    if (visible[index])
                    {
                        // This case uses the shared pen as it is, with the sound-source outline
                        // colour DrawPinpoint gave it.
                        graphics.DrawLine(pen, starts[index], ends[index]);
                    }
                }
            }
        }

        /// <summary>
        /// Without Alternate, every path is filled and then outlined in the pen and brush colours
        /// passed in. With Alternate, the pen and brush are left holding the Selected colours when
        /// this returns.
        /// </summary>
        private static void DrawPaths(Graphics graphics, Pen pen, SolidBrush brush, OverlayOptions options, IEnumerable<GraphicsPath> allPaths, IEnumerable<GraphicsPath> selectedPaths, IEnumerable<GraphicsPath> otherPaths)
        {
            if ((options & OverlayOptions.Alternate) == 0)
            {
                foreach (GraphicsPath path in allPaths)
                {
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                }
            }
            else
            {
                // In alternate mode the other elements are drawn first in normal colours, then the
                // selected outline goes on top in the Selected state, so the selection is not
                // covered.
                foreach (GraphicsPath path in otherPaths)
                {
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                }

                // The same theme entries as the normal colours, read at HighlightState.Selected.
                brush.Color = SelectedBackgroundColor.Fill[s4dr.HighlightState.Selected];
                pen.Color = SelectedOutlineColor.Fill[s4dr.HighlightState.Selected];

                foreach (GraphicsPath path in selectedPaths)
                {
                    graphics.FillPath(brush, path);
                    graphics.DrawPath(pen, path);
                }
            }
        }

        /// <summary>
        /// Draws a filled circle with no outline at the editable track's start, or at an external
        /// adapter's reference point when its owner is a line array. The adapter case is tested
        /// second, so it wins if both apply; any other source draws nothing.
        /// </summary>
        private static void DrawReferencePoint(Graphics graphics, SolidBrush brush, ISoundSourceItem source, Matrix transform, float radius)
        {
            PointF? referencePoint = null;

            if (source is IEditableSoundSource)
            {
                referencePoint = new PointF((float)(source as IEditableSoundSource).Track.Start.X, (float)(source as IEditableSoundSource).Track.Start.Z);
            }
            if (source is ExternalSourceAdapter && (source as ExternalSourceAdapter).Owner.SystemType == SystemDefinitionType.Linearray)
            {
                referencePoint = new PointF((float)((source as ExternalSourceAdapter).ReferencePoint[0]), (float)((source as ExternalSourceAdapter).ReferencePoint[2]));
            }

            if (!referencePoint.HasValue)
            {
                return;
            }

            PointF[] points = new PointF[] { referencePoint.Value };

            transform.TransformPoints(points);

            // Radius is in world units (see pinpointRadius), and the ellipse is centred on the
            // transformed point.
            graphics.FillEllipse(brush, points[0].X - radius, points[0].Y - radius, 2 * radius, 2 * radius);
        }

        /// <summary>
        /// Editable sources show pinpoints only when read-only. Their track's current points,
        /// Channel, Level and mapped Direction become the positions, the primary index, the
        /// secondary index and the mode. External adapters show pinpoints only when IsArray is set.
        /// </summary>
        private static void DrawPinpoints(DrawingContext context, ISoundSourceItem source)
        {
            if (source is IEditableSoundSource)
            {
                IEditableSoundSource editable = (IEditableSoundSource)source;

                if (editable.IsReadOnly)
                {
                    global::Geometry.Point3D anchor = editable.Track.Start;
                    DrawPinpoints(context, (from position in editable.Track.Current.Points select new s3.Point3D(position.X, position.Y, position.Z)).ToArray(), editable.Track.Channel, editable.Track.Level, PinPointModeMapper.ToPinPointMode(editable.Track.Direction), new s3.Point3D(anchor.X, anchor.Y, anchor.Z));
                }
            }
            else if (source is ExternalSourceAdapter)
            {
                ExternalSourceAdapter adapter = source as ExternalSourceAdapter;
                if (adapter.IsArray)
                {
                    DrawPinpoints(context, adapter.PinpointPositions.ToArray(), adapter.PrimaryPinpointIndex, adapter.SecondaryPinpointIndex, adapter.PinpointMode, adapter.ReferencePoint);
                }
            }
        }

        /// <summary>
        /// Each position is projected onto components 0 and 2, transformed, and drawn as a filled,
        /// outlined circle. The primary index gets the primary colours, the secondary index the
        /// secondary colours, and every other marker the context's default colours. If both indices
        /// are equal, primary wins.
        /// </summary>
        private static void DrawPinpoints(DrawingContext context, s3.Point3D[] positions, int primaryIndex, int secondaryIndex, PinPointMode mode, s3.Point3D referencePoint)
        {
            PointF[] points = new PointF[positions.Length];
            if (positions.Length != 0)
            {
                for (int index = 0; index < positions.Length; index++)
                {
                    points[index] = new PointF((float)positions[index][0], (float)positions[index][2]);
                }

                context.Transform.TransformPoints(points);

                for (int index = 0; index < points.Length; ++index)
                {
                    // The pen and brush are recoloured for every marker because the previous one
                    // may have used the primary or secondary colours.
                    if (index == primaryIndex)
                    {
                        context.Pen.Color = PrimaryPinpointOutlineColor.Color;
                        context.Brush.Color = PrimaryPinpointBackgroundColor.Color;
                    }
                    else if (index == secondaryIndex)
                    {
                        context.Pen.Color = SecondaryPinpointOutlineColor.Color;
                        context.Brush.Color = SecondaryPinpointBackgroundColor.Color;
                    }
                    else
                    {
                        context.Pen.Color = context.OutlineColor;
                        context.Brush.Color = context.FillColor;
                    }

                    context.Canvas.FillEllipse(context.Brush, points[index].X - context.Radius, points[index].Y - context.Radius, 2 * context.Radius, 2 * context.Radius);
                    context.Canvas.DrawEllipse(context.Pen, points[index].X - context.Radius, points[index].Y - context.Radius, 2 * context.Radius, 2 * context.Radius);
                }
            }

            // In modes 3 and 1, a line is drawn from the transformed reference point to the
            // primary marker, provided the primary index is below the number of positions.
            if (mode == (PinPointMode)3 || mode == (PinPointMode)1)
            {
                if (positions.Length > primaryIndex)
                {
                    context.Pen.Color = PrimaryPinpointOutlineColor.Color;

                    PointF[] reference = new PointF[1];
                    reference[0] = new PointF((float)referencePoint[0], (float)referencePoint[2]);
                    context.Transform.TransformPoints(reference);

                    context.Canvas.DrawLine(context.Pen, reference[0], points[primaryIndex]);
                }
            }
        }

        /// <summary>
        /// Draws only with the Dimensions flag. It adds dashed extension lines from the extreme
        /// points, width and height labels, and dimension lines with arrowheads. For looping
        /// sources it also adds a pitch-to-clip-edge label and line, a weight label, and a
        /// bottom-angle label with an arc. Offsets written as n * scale are n pixels.
        /// </summary>
        private static void DrawDimensions(Graphics graphics, Pen pen, SolidBrush brush, float scale, OverlayOptions options, ISoundSourceItem source, List<GraphicsPath> paths)
        {
            if ((options & OverlayOptions.Dimensions) == 0)
            {
                return;
            }

            GraphicsPath combined = new GraphicsPath();

            foreach (GraphicsPath path in paths)
            {
                combined.AddPath(path, false);
            }

            // Bounds of all paths together; both the extreme points and every dimension line are
            // measured from this rectangle.
            RectangleF bounds = combined.GetBounds();

            double topAngle;
            PointF[] topEdge;

            // Narrow means under 45 pixels wide on screen. At scale 0.02 the threshold is 0.9
            // units, so a 0.6-unit source puts its width label beside the bounds and draws an
            // unbroken dimension line.
            bool isNarrow = Math.Abs(bounds.Left - bounds.Right) < (45f * scale);

            FindExtremePoints(paths, bounds.Top, bounds.Bottom, bounds.Left, bounds.Right, out PointF topPoint, out PointF bottomPoint, out PointF leftPoint, out PointF rightPoint);

            bool hasTopEdge = TryGetTopEdge(source, out topAngle, out topEdge);

            pen.Color = ForegroundColor.Color;
            brush.Color = ForegroundColor.Color;

            pen.DashStyle = DashStyle.Dash;
            // Dashed extension lines run from the side points to 20 pixels below bounds.Y and from
            // the Y-extreme points to 20 pixels left of the bounds.
            graphics.DrawLine(pen, leftPoint, new PointF(leftPoint.X, bounds.Y - 20f * scale));
            graphics.DrawLine(pen, rightPoint, new PointF(rightPoint.X, bounds.Y - 20f * scale));
            graphics.DrawLine(pen, topPoint, new PointF(bounds.Left - 20f * scale, topPoint.Y));
            graphics.DrawLine(pen, bottomPoint, new PointF(bounds.Left - 20f * scale, bottomPoint.Y));

            string text = string.Format("{0:F2} {1}", Units2.Units.ToImperialLength(bounds.Width), Units2.Units.LengthSuffix);

            // The size is measured in pixels and multiplied by scale wherever it positions
            // something in world units.
            SizeF widthLabelSize = (SizeF)S3.GUI.Static.GetStringSize(text, ActiveRendererProvider.GetRenderer().DefaultFont);

            // Each label is drawn in its own container. Inside it, y is mirrored and the transform
            // is scaled by scale, so the font keeps its pixel size at any zoom. EndContainer then
            // restores the transform for the next drawing.
            GraphicsContainer widthContainer = graphics.BeginContainer();

            if (isNarrow)
            {
                graphics.TranslateTransform(bounds.Right + (25f * scale), bounds.Y - 20f * scale + widthLabelSize.Height * scale);
            }
            else
            {
                graphics.TranslateTransform((bounds.Left + bounds.Right) / 2f, bounds.Y - 20f * scale + widthLabelSize.Height * scale);
            }

            graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
            graphics.ScaleTransform(scale, scale);
            graphics.DrawString(text, ActiveRendererProvider.GetRenderer().DefaultFont, brush, 0f, 0f, S3.GUI.Static.StringFormatRightBottom);
            graphics.EndContainer(widthContainer);

            text = string.Format("{0:F2} {1}", Units2.Units.ToImperialLength(bounds.Height), Units2.Units.LengthSuffix);

            GraphicsContainer heightContainer = graphics.BeginContainer();

            SizeF heightLabelSize = (SizeF)S3.GUI.Static.GetStringSize(text, ActiveRendererProvider.GetRenderer().DefaultFont);

            // The height label is rotated -90 degrees and centred on the bounds' vertical middle,
            // one label height in from the left dimension line.
            graphics.TranslateTransform(bounds.Left - 20f * scale + heightLabelSize.Height * scale, ((bounds.Top + bounds.Bottom) / 2f));

            graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
            graphics.ScaleTransform(scale, scale);

            graphics.RotateTransform(-90);

            graphics.DrawString(text, ActiveRendererProvider.GetRenderer().DefaultFont, brush, 0f, 0f, S3.GUI.Static.StringFormatCenterTop);

            graphics.EndContainer(heightContainer);

            // Looping sources get extra labels: Pitch as a length relative to the smallest visible
            // Y, Duration as a weight below the bounds, and, when a qualifying edge was found, its
            // angle.
            if (source.IsLooping)
            {
                text = string.Format("{0:F2} {1} {2}", Units2.Units.ToImperialLength(source.Pitch), Units2.Units.LengthSuffix, BRASATRA.Focus.Strings.TextAboveGroundLowerCase);
                GraphicsContainer groundContainer = graphics.BeginContainer();

                graphics.TranslateTransform(bounds.Left - 20f * scale + heightLabelSize.Height * scale, (graphics.VisibleClipBounds.Y + 4f * scale));

                graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
                graphics.ScaleTransform(scale, scale);

                graphics.DrawString(text, ActiveRendererProvider.GetRenderer().DefaultFont, brush, 0f, 0f, S3.GUI.Static.StringFormatLeftCenter);

                graphics.EndContainer(groundContainer);

                text = string.Format("{0}: {1:F2} {2}", BRASATRA.Focus.Strings.TextWeight, Units2.Units.ToImperialWeight(source.Duration), Units2.Units.WeightUnit);

                GraphicsContainer weightContainer = graphics.BeginContainer();

                graphics.TranslateTransform((rightPoint.X + leftPoint.X) / 2f, bottomPoint.Y + 4f * scale);

                graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
                graphics.ScaleTransform(scale, scale);

                graphics.DrawString(text, ActiveRendererProvider.GetRenderer().DefaultFont, brush, 0f, 0f, S3.GUI.Static.StringFormatCenterTop);

                graphics.EndContainer(weightContainer);

                if (hasTopEdge)
                {
                    text = string.Format("{0}: {1:F1} °", BRASATRA.Focus.Strings.TextBottomAngle, Math.Abs(topAngle));
                    GraphicsContainer angleContainer = graphics.BeginContainer();

                    SizeF angleLabelSize = (SizeF)S3.GUI.Static.GetStringSize(text, ActiveRendererProvider.GetRenderer().DefaultFont);

                    // Placed 1.5 label heights beyond the pitch label so the two labels stack
                    // without overlapping.
                    graphics.TranslateTransform(bounds.Left - 20f * scale + heightLabelSize.Height * scale, (graphics.VisibleClipBounds.Y + 4f * scale + angleLabelSize.Height * 1.5f * scale));

                    graphics.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
                    graphics.ScaleTransform(scale, scale);

                    graphics.DrawString(text, ActiveRendererProvider.GetRenderer().DefaultFont, brush, 0f, 0f, S3.GUI.Static.StringFormatLeftCenter);

                    graphics.EndContainer(angleContainer);
                }
            }

            pen.DashStyle = DashStyle.Solid;

            // The dimension line runs through the middle of the width label's height, 20 pixels
            // from bounds.Top.
            float dimensionY = (bounds.Top - 20f * scale + widthLabelSize.Height * scale / 2f);

            if (isNarrow)
            {
                graphics.DrawLine(pen, bounds.Left, dimensionY, bounds.Right, dimensionY);
            }
            else
            {
                // When wide, the line is split into two halves that leave a centred gap the width
                // of the label. For example, a 4-unit width with a 100-pixel label at scale 0.02
                // gives two 1-unit halves around a 2-unit gap.
                graphics.DrawLine(pen, bounds.Left, dimensionY, bounds.Left + (bounds.Width - widthLabelSize.Width * scale) / 2, dimensionY);
                graphics.DrawLine(pen, bounds.Right, dimensionY, bounds.Right - (bounds.Width - widthLabelSize.Width * scale) / 2, dimensionY);
            }

            // Arrowheads are two strokes 6 pixels long and 3 pixels to each side, pointing outward
            // at both ends.
            graphics.DrawLine(pen, bounds.Left, dimensionY, bounds.Left + 6f * scale, dimensionY + 3f * scale);
            graphics.DrawLine(pen, bounds.Left, dimensionY, bounds.Left + 6f * scale, dimensionY - 3f * scale);

            graphics.DrawLine(pen, bounds.Right, dimensionY, bounds.Right - 6f * scale, dimensionY + 3f * scale);
            graphics.DrawLine(pen, bounds.Right, dimensionY, bounds.Right - 6f * scale, dimensionY - 3f * scale);

            float dimensionX = (bounds.Left - 20f * scale + heightLabelSize.Height * scale / 2f);

            // The rotated height label's width runs along y, so the vertical line leaves a gap of
            // that width around the label.
            graphics.DrawLine(pen, dimensionX, bounds.Top, dimensionX, bounds.Top + (bounds.Height - heightLabelSize.Width * scale) / 2);
            graphics.DrawLine(pen, dimensionX, bounds.Bottom, dimensionX, bounds.Bottom - (bounds.Height - heightLabelSize.Width * scale) / 2);

            graphics.DrawLine(pen, dimensionX, bounds.Top, dimensionX - 3f * scale, bounds.Top + 6f * scale);
            graphics.DrawLine(pen, dimensionX, bounds.Top, dimensionX + 3f * scale, bounds.Top + 6f * scale);

            graphics.DrawLine(pen, dimensionX, bounds.Bottom, dimensionX - 3f * scale, bounds.Bottom - 6f * scale);
            graphics.DrawLine(pen, dimensionX, bounds.Bottom, dimensionX + 3f * scale, bounds.Bottom - 6f * scale);

            // Everything after this point is drawn for looping sources only.
            if (!source.IsLooping)
            {
                return;
            }

            // A vertical line from bounds.Top to 4 pixels past the smallest visible Y. It has an
            // arrowhead at the bounds end and a flat 6-pixel tick at the other end.
            PointF lineStart = new PointF(dimensionX, bounds.Top);
            PointF lineEnd = new PointF(dimensionX, graphics.VisibleClipBounds.Y + 4f * scale);

            graphics.DrawLine(pen, lineStart, lineEnd);

            lineStart = new PointF(dimensionX, bounds.Top);
            lineEnd = new PointF(dimensionX - 3f * scale, bounds.Top - 6f * scale);

            graphics.DrawLine(pen, lineStart, lineEnd);

            lineStart = new PointF(dimensionX, bounds.Top);
            lineEnd = new PointF(dimensionX + 3f * scale, bounds.Top - 6f * scale);

            graphics.DrawLine(pen, lineStart, lineEnd);

            lineStart = new PointF(dimensionX - 3f * scale, graphics.VisibleClipBounds.Y + 4f * scale);
            lineEnd = new PointF(dimensionX + 3f * scale, graphics.VisibleClipBounds.Y + 4f * scale);

            graphics.DrawLine(pen, lineStart, lineEnd);

            if (!hasTopEdge)
            {
                return;
            }

            // The arc and its arms are sized in world units (0.125 radius, 0.25 arms) rather than
            // pixels, so unlike the other marks they scale with zoom.
            pen.Color = AngleColor.Color;
            pen.Width *= 1.5f;

            // A negative angle is marked at edge[0], with a horizontal arm toward -x and an arm
            // along the edge. For example, at -10 degrees the edge arm ends about (-0.246, +0.043)
            // from edge[0], and the arc starts at 170 degrees and sweeps 10.
            if (topAngle < 0)
            {
                lineStart = new PointF(topEdge[0].X - (0.25f * (float)Math.Cos(-topAngle / 360.0 * 2 * Math.PI)), topEdge[0].Y + (0.25f * (float)Math.Sin(-topAngle / 360.0 * 2 * Math.PI)));
                lineEnd = new PointF(topEdge[0].X - 0.25f, topEdge[0].Y);

                graphics.DrawLine(pen, topEdge[0], lineStart);
                graphics.DrawLine(pen, topEdge[0], lineEnd);

                RectangleF arcBounds = new RectangleF(topEdge[0].X - 0.125f, topEdge[0].Y - 0.125f, 0.25f, 0.25f);

                graphics.DrawArc(pen, arcBounds, 180 + (float)topAngle, -(float)topAngle);
            }
            else
            {
                // A non-negative angle is marked at edge[1], with arms toward +x. For example, at
                // 10 degrees the edge arm ends about (+0.246, +0.043) from edge[1], and the arc
                // starts at 10 degrees and sweeps -10.
                lineStart = new PointF(topEdge[1].X + (0.25f * (float)Math.Cos(-topAngle / 360.0 * 2 * Math.PI)), topEdge[1].Y - (0.25f * (float)Math.Sin(-topAngle / 360.0 * 2 * Math.PI)));
                lineEnd = new PointF(topEdge[1].X + 0.25f, topEdge[1].Y);

                graphics.DrawLine(pen, topEdge[1], lineStart);
                graphics.DrawLine(pen, topEdge[1], lineEnd);

                RectangleF arcBounds = new RectangleF(topEdge[1].X - 0.125f, topEdge[1].Y - 0.125f, 0.25f, 0.25f);

                graphics.DrawArc(pen, arcBounds, (float)topAngle, -(float)topAngle);
            }
        }

        /// <summary>
        /// Returns the last element's paths as placed for display, for editable sources and
        /// external adapters. Any other source type throws.
        /// </summary>
        private static List<GraphicsPath> GetPlacedElementPaths(ISoundSourceItem source)
        {
            List<GraphicsPath> paths = new List<System.Drawing.Drawing2D.GraphicsPath>();

            if (source is IEditableSoundSource editable)
            {
                paths = editable.GetPaths();
            }
            else if (source is ExternalSourceAdapter)
            {
                paths = (source as ExternalSourceAdapter).GetLastElementPaths(source.End.X, source.End.Y);
            }
            else
            {
                throw new Exception();
            }

            return paths;
        }

        /// <summary>
        /// Returns the outline paths of the last element: for an editable source, the item at
        /// Track.Index - 1, which needs at least one placed item; for an adapter, the last element
        /// of its layout. Any other source type throws.
        /// </summary>
        private static List<GraphicsPath> GetLocalElementPaths(ISoundSourceItem source)
        {
            List<GraphicsPath> paths = new List<System.Drawing.Drawing2D.GraphicsPath>();

            if (source is IEditableSoundSource)
            {
                IEditableSoundSource editable = source as IEditableSoundSource;
                paths = editable.Track.Items[editable.Track.Index - 1].Output.Outlines;
            }
            else if (source is ExternalSourceAdapter)
            {
                ExternalSourceAdapter adapter = source as ExternalSourceAdapter;
                paths = MeshPathBuilder.BuildOutlinePaths(adapter.Linearray.Definition.Layout.Elements[adapter.Linearray.Definition.Layout.ElementCount - 1].Definition.Outline);
            }
            else
            {
                throw new Exception();
            }

            return paths;
        }

        #region Nested type: DrawingContext
        /// <summary>
        /// Bundles the arguments for DrawPinpoints. Pen, Brush and Canvas refer to the caller's
        /// objects, so colour changes made through the context apply to them. OutlineColor and
        /// FillColor hold copies of the default colours to restore between markers.
        /// </summary>
        private class DrawingContext
        {
            public DrawingContext(Graphics canvas, Pen pen, SolidBrush brush, Matrix transform, float radius, Color outlineColor, Color fillColor)
            {
                Canvas = canvas;
                Pen = pen;
                Brush = brush;
                Transform = transform;
                Radius = radius;
                OutlineColor = outlineColor;
                FillColor = fillColor;
            }

            public Graphics Canvas
            {
                get => canvas;
                set => canvas = value;
            }

            public Pen Pen
            {
                get => pen;
                set => pen = value;
            }

            public SolidBrush Brush
            {
                get => brush;
                set => brush = value;
            }

            public Matrix Transform
            {
                get => transform;
                set => transform = value;
            }

            public float Radius
            {
                get => radius;
                set => radius = value;
            }

            public Color OutlineColor
            {
                get => outlineColor;
                set => outlineColor = value;
            }

            public Color FillColor
            {
                get => fillColor;
                set => fillColor = value;
            }

            private Graphics canvas;

            private Pen pen;

            private SolidBrush brush;

            private Matrix transform;

            private float radius;

            private Color outlineColor;

            private Color fillColor;
        }
        #endregion
    }
}
