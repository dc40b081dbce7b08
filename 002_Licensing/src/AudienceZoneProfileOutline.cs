/*
 * Draws a zone's profile outline in the view as connected polylines. Theme changes, theme color
 * changes, view model moves, the zone starting and changes to the zone body all call Refresh.
 * Refresh does nothing while the visual is hidden; otherwise it reloads the outline color and
 * rebuilds the segments. Resume makes the visual visible and refreshes at once, while Suspend only
 * hides it, so segments built earlier stay in the list. Dispose must be called to detach the five
 * handlers, because each subscribed event keeps a delegate that references this object.
 */
using System.Linq;

namespace Licensing
{
    internal class AudienceZoneProfileOutline : s4dtd.VisualBase, IExtendedHandle, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        /// <summary>
        /// Read once from Dimension3000 in the constructor and returned unchanged as Depth.
        /// </summary>
        private readonly int zoneIndex;
        private readonly IGroupNode2 zone;
        private readonly IPositionable viewModel;
        private readonly s4dti.ThemeManager themeManager;
        private s4dti.IPaint outlineColor;
        private readonly System.Collections.Generic.List<s4dtg.IDrawable> segments = new System.Collections.Generic.List<s4dtg.IDrawable>();
        /// <summary>
        /// Guards segments while RebuildSegments clears and refills it, and while Lines hands it
        /// out.
        /// </summary>
        private readonly object segmentsLock = new object();

        public AudienceZoneProfileOutline(IGroupNode2 zone, IPositionable viewModel, s4dti.ThemeManager themeManager, IIntMap visualizationParameters)
        {
            // Starts suspended: IsVisible is never set here, so Refresh does nothing until Resume is
            // called.
            PointUnit = 0;
            this.zone = zone;
            this.viewModel = viewModel;
            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnThemeColorsChanged);
            zoneIndex = visualizationParameters.Dimension3000;
            this.viewModel.Moved += new System.Action(this.OnViewModelMoved);
            this.zone.Started += new System.Action(this.OnZoneStarted);
            this.zone.Body.Changed += new System.Action(this.OnBodyChanged);
            Refresh();
        }
        public override int Depth
        {
            get
            {
                return zoneIndex;
            }
        }
        /// <summary>
        /// Returns the same list instance that RebuildSegments clears and refills, not a snapshot.
        /// </summary>
        public override System.Collections.Generic.ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                lock (segmentsLock)
                {
                    return segments;
                }
            }
        }
        public override s4dtg.Alignment2 LineWidthUnit
        {
            get
            {
                return s4dtg.Alignment2.Physical;
            }
        }
        /// <summary>
        /// Removing a freshly created delegate works because delegates compare equal when they
        /// share the same target and method.
        /// </summary>
        public void Dispose()
        {
            themeManager.ThemeChanged -= new System.Action(this.OnThemeChanged);
            themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(this.OnThemeColorsChanged);
            this.viewModel.Moved -= new System.Action(this.OnViewModelMoved);
            this.zone.Started -= new System.Action(this.OnZoneStarted);
            this.zone.Body.Changed -= new System.Action(this.OnBodyChanged);
        }
        /// <summary>
        /// IsVisible is set before Refresh runs, because Refresh returns early while the visual is
        /// hidden.
        /// </summary>
        public void Resume()
        {
            IsVisible = true;
            Refresh();
        }
        public void Suspend()
        {
            IsVisible = false;
        }
        /// <summary>
        /// The color is fetched before rebuilding, so every new LineShape uses the current theme
        /// color.
        /// </summary>
        private void Refresh()
        {
            if (!IsVisible)
            {
                return;
            }
            outlineColor = themeManager.GetColor("SideView_AudienceZoneProfile_OutlineColor");
            RebuildSegments();
        }
        private void OnThemeChanged()
        {
            Refresh();
        }
        /// <summary>
        /// The list of changed ids is not inspected, so any color change triggers a full refresh.
        /// </summary>
        private void OnThemeColorsChanged(System.Collections.Generic.List<long> changedIds)
        {
            Refresh();
        }
        private void OnBodyChanged()
        {
            Refresh();
        }
        private void OnZoneStarted()
        {
            Refresh();
        }
        private void OnViewModelMoved()
        {
            Refresh();
        }
        private void RebuildSegments()
        {
            lock (segmentsLock)
            {
                System.Collections.Generic.ICollection<Paths.CurveSegment> j = zone.Children;
                // Transforms the view's plane definition by the zone body; each child is
                // intersected with the resulting plane.
                Paths.Plane cursor = Paths.TransformExtensions.ApplyForward(zone.Body, viewModel.Location.PlaneDefinition);
                // Each child's hit is projected into view coordinates as an interval from entry to
                // exit. Children without a hit are dropped, and the rest are sorted by the start
                // coordinate read through uldv.X.
                Paths.Interval[] d = j
                    .Select(s => new { Segment = s, Labels = s.IntersectWithPlane(cursor) })
                    .Where(p => p.Labels != null)
                    .Select(p => new { Span = p, Projection = zone.Body.Inverse(p.Labels.Start) })
                    .Select(p => new { Entry = p, Projection = zone.Body.Inverse(p.Span.Labels.End) })
                    .Select(p => new { Source = p, Labels = new Paths.Interval(viewModel.Location.ProjectToPlane(p.Entry.Projection), viewModel.Location.ProjectToPlane(p.Projection)) })
                    .OrderBy(p => p.Labels.Start.X)
                    .Select(p => p.Labels)
                    .ToArray();
                // Old segments are dropped even when nothing intersects, so an empty cut leaves no
                // outline, and listeners are still notified before the early return.
                segments.Clear();
                if (d.Length == 0)
                {
                    base.OnContentChanged();
                    return;
                }
                // Adjacent intervals are chained into one polyline while each interval starts
                // within 1e-06 of the chain's last point. Example: the sorted intervals
                // (0,0)-(1,0), (1,0)-(2,1) and (3,0)-(4,0) first build the chain
                // (0,0),(1,0),(2,1). The point (3,0) is too far from (2,1), so that chain is
                // emitted and a new chain (3,0),(4,0) starts.
                System.Collections.Generic.List<EventRunner.Point2D> e = new System.Collections.Generic.List<EventRunner.Point2D>();
                // Seeding the chain with the first interval's start means the first interval
                // always takes the join branch, since its distance is zero.
                e.Add(d[0].Start);
                foreach (Paths.Interval h in d)
                {
                    if ((h.Start - System.Linq.Enumerable.Last(e)).Length < 1e-06)
                    {
                        e.Add(h.End);
                    }
                    else
                    {
                        // A gap closes the current chain as one LineShape and starts a new chain
                        // from both ends of this interval.
                        segments.Add(new s4dtd.LineShape(e, outlineColor, DisplayUnits.PixelSizeMeters, s4dtg.FillMode.sold, s4dtg.LineEnd.None));
                        e.Clear();
                        e.Add(h.Start);
                        e.Add(h.End);
                    }
                }
                // The last chain is never closed inside the loop, so it is emitted here; at least
                // one interval exists, so this chain holds at least two points.
                segments.Add(new s4dtd.LineShape(e, outlineColor, DisplayUnits.PixelSizeMeters, s4dtg.FillMode.sold, s4dtg.LineEnd.None));
                base.OnContentChanged();
            }
        }
    }
}
