/*
 * Lets the user pick one of a connector's sample directions by dragging: the connector's Index
 * snaps to the sample whose projected screen direction lies closest to the pointer. OnEntered
 * highlights the parent and picks a resize cursor from the pointer's angle around the parent's
 * projected origin. OnDragStarted assigns both selections, calls Show on the update suspender and
 * builds one screen segment per sample. OnDragged picks the closest segment on each move.
 * OnDragEnded calls Accept on both selections, Hide on the suspender and Start on the host. The
 * dragging flag enforces the start, drag, end order, and the segments list is built at start and
 * read during the drag.
 */
using System;

namespace Licensing
{
    class DragEditMode : ProfileFlowBase, DisposableResource, Canvas2D.ICellBehavior, System.IDisposable
    {
        private const double TwoPi = 6.283185307179586;
        private readonly IFrameEntry connector;
        private readonly IPositionable projection;
        private readonly IRefreshable2 updateSuspender;
        private readonly IValueHolder3 highlightingSelection;
        private readonly IValueHolder3 draggedSelection;
        private readonly Paths.LayoutEngine layout;
        private readonly Units2.IWorker host;
        private readonly ConnectorProjector renderer;
        /// <summary>
        /// True between OnDragStarted and OnDragEnded; the three drag handlers throw when called
        /// out of that order.
        /// </summary>
        private bool dragging;
        /// <summary>
        /// One screen interval per entry of connector.Samples, in the same order, so a segment's
        /// position in this list is the value written to connector.Index. It is null until the
        /// first drag starts.
        /// </summary>
        private System.Collections.Generic.List<Paths.Interval> segments;
        /// <summary>
        /// Maps sixteen sectors of the pointer angle, each 2π/16 wide, to a resize cursor. Each
        /// cursor covers two neighbouring sectors, and the pattern repeats after eight sectors, so
        /// opposite directions share a cursor; sectors 15 and 0 together give SizeNS around angle
        /// 0, as 7 and 8 do around π.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<short, s4dtg.CursorType> CursorsBySector = new System.Collections.Generic.Dictionary<short, s4dtg.CursorType>
        {
            { 0, s4dtg.CursorType.SizeNS },
            { 1, s4dtg.CursorType.SizeNWSE },
            { 2, s4dtg.CursorType.SizeNWSE },
            { 3, s4dtg.CursorType.SizeWE },
            { 4, s4dtg.CursorType.SizeWE },
            { 5, s4dtg.CursorType.SizeNESW },
            { 6, s4dtg.CursorType.SizeNESW },
            { 7, s4dtg.CursorType.SizeNS },
            { 8, s4dtg.CursorType.SizeNS },
            { 9, s4dtg.CursorType.SizeNWSE },
            { 10, s4dtg.CursorType.SizeNWSE },
            { 11, s4dtg.CursorType.SizeWE },
            { 12, s4dtg.CursorType.SizeWE },
            { 13, s4dtg.CursorType.SizeNESW },
            { 14, s4dtg.CursorType.SizeNESW },
            { 15, s4dtg.CursorType.SizeNS },
        };
        /// <summary>
        /// Registers left drag and hover with the base. Five dependencies are null-checked; layout
        /// and host are stored without a check. The renderer built here from the connector's parent
        /// is exposed as Frame and disposed in Dispose.
        /// </summary>
        public DragEditMode(
            IFrameEntry connector,
            IPositionable projection,
            IRefreshable2 updateSuspender,
            IValueHolder3 highlightingSelection,
            IValueHolder3 draggedSelection,
            IEventSource events,
            Paths.LayoutEngine layout,
            IProfileHolder profile,
            Units2.IWorker host) : base(
                new[] {
                    new Canvas2D.ActionButton("LMB Drag", Canvas2D.ActionKind.LeftDrag),
                    new Canvas2D.ActionButton("Hover", Canvas2D.ActionKind.Hover) },
                profile)
        {
            if (connector == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }
            if (projection == null)
            {
                throw new ArgumentNullException(nameof(projection));
            }
            if (updateSuspender == null)
            {
                throw new ArgumentNullException(nameof(updateSuspender));
            }
            if (highlightingSelection == null)
            {
                throw new ArgumentNullException(nameof(highlightingSelection));
            }
            if (draggedSelection == null)
            {
                throw new ArgumentNullException(nameof(draggedSelection));
            }

            this.connector = connector;
            this.projection = projection;
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.draggedSelection = draggedSelection;
            this.layout = layout;
            this.host = host;
            renderer = new ConnectorProjector(connector.Parent, projection, events, layout);
        }
        public override Canvas2D.Curve Frame
        {
            get { return renderer; }
        }
        /// <summary>
        /// Highlights the parent and sets the cursor from the pointer's direction around the
        /// parent's origin, projected the same way OnDragStarted projects it.
        /// </summary>
        public override void OnEntered(EventRunner.ObjectId id, EventRunner.Point2D point)
        {
            highlightingSelection.Assign(connector.Parent.Tag);
            IFrameSource parent = connector.Parent;
            EventRunner.Point2D origin = projection.Location.ProjectToPlane(parent.Body.Inverse(parent.Origin));
            UpdateCursor(point,
                 origin);
        }
        public override void OnLeft(EventRunner.ObjectId id, EventRunner.Point2D point)
        {
            // Pairs with the Assign on the same parent tag in OnEntered.
            highlightingSelection.Accept(connector.Parent.Tag);
        }
        public override void OnDragStarted(EventRunner.ObjectId id, EventRunner.Point2D point)
        {
            // A second start without an end throws; the flag is set only after this check.
            if (dragging)
            {
                throw new Exception("irregular drag sequence");
            }
            dragging = true;
            draggedSelection.Assign(connector);
            highlightingSelection.Assign(connector.Parent.Tag);
            updateSuspender.Show();
            IFrameSource parent = connector.Parent;
            // Samples is copied to a list so it can be indexed; connector.Index must be a valid
            // position in it, or the indexer throws.
            var directions = System.Linq.Enumerable.ToList(connector.Samples);
            var selected = directions[connector.Index];
            // Gives each sample's angle relative to the current one. For example, Item2 values 10,
            // 40, 70 with Index 1 give -30, 0, 30. The query is lazy and runs when segments is
            // built below.
            var angles =
                System.Linq.Enumerable.Select(
                    directions,
                    v => v.Item2 - selected.Item2);
            var origin = projection.Location.ProjectToPlane(
                parent.Body.Inverse(parent.Origin));
            var selection = Paths.ShapeExtensions.GetDirectionFromOrigin(
                parent.Body,
                parent.Extent);
            // For each relative angle, builds a Paths.Rotation from connector.Size and that angle,
            // offsets the parent's direction from its origin with it, then normalizes and projects
            // the result. This gives one screen direction per sample.
            var outermost =
                System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Select(
                        System.Linq.Enumerable.Select(
                            angles,
                            a => new {
                                Angle = a,
                                Radius = new Paths.Rotation(connector.Size,
                                                              a) }),
                        av => new {
                            av,
                            Axis = av.Radius.Offset(selection) }),
                    a => projection.Location.ProjectToPlane(a.Axis.Normalized()));
            // Each direction becomes an interval running from 0.1 to 1000 times that direction
            // beyond the projected origin, so it starts just off the origin rather than at it.
            segments = System.Linq.Enumerable.ToList(
                System.Linq.Enumerable.Select(
                    outermost,
                    a => new Paths.Interval(
                        origin + (a * 0.1),
                        origin + (a * 1000))));
        }
        public override void OnDragged(EventRunner.ObjectId id, EventRunner.Point2D point)
        {
            if (!dragging)
            {
                throw new Exception("irregular drag sequence");
            }

            // Finds the nearest segment by a linear search. The strict < keeps the earliest of
            // equal distances: distances 5, 3, 3 select index 1. If Samples is empty, segments[0]
            // throws.
            var leastItemIndex = 0;
            var leastDistance = segments[0].DistanceTo(point);
            for (var i = 1; i < segments.Count; i++)
            {
                var d = segments[i].DistanceTo(point);
                if (d < leastDistance)
                {
                    leastItemIndex = i;
                    leastDistance = d;
                }
            }
            // Written on every move, so the connector's direction changes during the drag, not
            // only on release.
            connector.Index = leastItemIndex;
        }
        public override void OnDragEnded(EventRunner.ObjectId id, EventRunner.Point2D point)
        {
            if (!dragging)
            {
                throw new Exception("irregular drag sequence");
            }
            // Releases the selections and the update suspension in the reverse order of BeginDrag,
            // then records the finished drag in the undo history.
            draggedSelection.Accept(connector);
            highlightingSelection.Accept(connector.Parent.Tag);
            updateSuspender.Hide();
            host.Start();
            // The flag is cleared only after the calls above return; if one of them throws, the
            // mode still counts as dragging.
            dragging = false;
        }
        public void Dispose()
        {
            renderer.Dispose();
        }
        private void UpdateCursor(EventRunner.Point2D mouse, EventRunner.Point2D anchor)
        {
            // Both points go through the layout's world mapping before they are subtracted, so the
            // angle is measured in mapped coordinates, not raw pointer coordinates.
            var point =
                layout.WorldMapping().Map(anchor);
            var difference =
                layout.WorldMapping().Map(mouse) - point;
            // The angle of the drag vector from the X axis, in [0, 2π).
            var angle =
                global::Geometry.Angle2.Atan2(difference.X,
                                      difference.Y);
            Presenter.ViewMode = CursorForAngle(angle);
        }
        private static s4dtg.CursorType CursorForAngle(double angle)
        {
            // The angle must lie in [0, 2π). Dividing by one sector (2π/16 ≈ 0.3927) and flooring
            // gives 0 to 15; for example, 1.0 rad gives 2.546, index 2, SizeNWSE. Any other angle
            // yields a key the table lacks, and the lookup throws KeyNotFoundException.
            var index =
                Convert.ToInt16(Math.Floor(angle / (2 * Math.PI / 16)));
            return CursorsBySector[index];
        }
    }
}
