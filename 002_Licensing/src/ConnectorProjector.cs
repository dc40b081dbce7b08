namespace Licensing {
    using System;
    using System.Collections.Generic;

    /// <summary>An object providing host services for projection.</summary>
    internal class ConnectorProjector : s4dtd.Curve, IDisposable {
        /// <summary>
        /// Connector region whose origin and extent set the direction of the drag segment.
        /// </summary>
        private readonly IFrameSource subject;
        private readonly IPositionable projection;
        private readonly IEventSource barriers;
        private readonly Paths.LayoutEngine parentPosition;
        /// <summary>
        /// Segment that Transform keeps positions on. Recalculate rebuilds it whenever any of
        /// the four sources raises an event.
        /// </summary>
        private Paths.Interval dragCircle;
        private s4dtg.Alignment2 highlightBehavior;
        private double gridDirection;
        private s4dtg.Alignment2 behavior;
        private Action switchCallback;
        private bool irremoveable;

        /// <summary>Initializes a new instance of the <see cref="ConnectorProjector"/> class.</summary>
        /// <param name="subject">The subject.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="barriers">The barrier system.</param>
        /// <param name="parentPosition">The parent position.</param>
        public ConnectorProjector(IFrameSource subject, IPositionable projection, IEventSource barriers, Paths.LayoutEngine parentPosition) {
            // The disposed flag is cleared before the handlers are attached, so it is false as
            // soon as any handler can fire.
            this.IsDisposed = false;

            // Arguments are checked before any subscription, so a null argument throws before
            // handlers are attached to the other sources.
            ValidateArguments(subject, projection);

            this.subject = subject;
            this.projection = projection;
            this.barriers = barriers;
            this.parentPosition = parentPosition;
            this.behavior = s4dtg.Alignment2.Data;
            this.highlightBehavior = s4dtg.Alignment2.Pixel;
            this.gridDirection = 0.001;
            ((Paths.IScene)subject.Body).Changed += this.Recalculate;
            // The constructor attaches four handlers, and Dispose detaches these same four. Keep
            // the two lists in step, or the instance stays reachable from the sources.
            barriers.SegmentsChanged += this.Recalculate;
            projection.Moved += this.Recalculate;
            parentPosition.Frame.Changed += this.Recalculate;
            // The segment is computed once here, so Transform has a segment before any source
            // raises an event.
            this.Recalculate();
        }

        /// <summary>Throws exception if any of arguments is null.</summary>
        /// <param name="element">The subject.</param>
        /// <param name="projection">The projection.</param>
        /// <exception cref="ArgumentNullException">If any of parameters is null.</exception>
        private static void ValidateArguments(IFrameSource element, IPositionable projection) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }

            if (projection == null) {
                throw new ArgumentNullException("projection");
            }
        }

        /// <summary>Calculates the dragCircle.</summary>
        private void Recalculate() {
            // Start of the segment: the region origin mapped through the projection location.
            EventRunner.Point2D cx = this.projection.Location.ProjectToPlane(((Paths.IScene)this.subject.Body).Inverse(this.subject.Origin));
            // Direction from the region extent. The segment runs along it from 0.1 to 1000 times
            // this vector.
            EventRunner.Point2D radius = this.projection.Location.ProjectToPlane(Paths.ShapeExtensions.GetDirectionFromOrigin((Paths.IScene)this.subject.Body, this.subject.Extent)).Normalized();
            // With cx (0,0) and radius (2,0), the segment runs from (0.2,0) to (2000,0). The near
            // end stays just off the origin.
            this.dragCircle = new Paths.Interval(
                cx + (radius * 0.1),
                cx + (radius * 1000));
            // The segment goes into the parent frame, is clamped against the barriers there, and
            // comes back. Clamping must happen between the two transforms, so keep this order.
            this.dragCircle = TransformExtensions2.TransformSegment(this.parentPosition, this.dragCircle);
            this.dragCircle = PointSnapExtensions.ClampToSegments(this.barriers, this.dragCircle);
            this.dragCircle = TransformExtensions2.InverseTransformSegment(this.parentPosition, this.dragCircle);
            // Listeners are told only after the segment is final, so they never see the segment
            // before it is clamped.
            EventRunner.EventRaiser.Raise(this.switchCallback);
        }

        /// <summary>Gets the currently active behavior.</summary>
        /// <value>The currently active behavior.</value>
        public s4dtg.Alignment2 Priority {
            get {
                return this.behavior;
            }

            private set {
                this.behavior = value;
            }
        }

        /// <summary>Gets the grid step.</summary>
        /// <value>The grid step.</value>
        public double Angle {
            get {
                return this.gridDirection;
            }

            private set {
                this.gridDirection = value;
            }
        }

        /// <summary>Gets the highlighting behavior.</summary>
        /// <value>The highlighting behavior.</value>
        public s4dtg.Alignment2 Kind {
            get {
                return this.highlightBehavior;
            }

            private set {
                this.highlightBehavior = value;
            }
        }

        /// <summary>Converts arbitrary screen position to the projection segment.</summary>
        /// <param name="position">The position translation to convert.</param>
        /// <returns>The converted translation.</returns>
        public EventRunner.Point2D Transform(EventRunner.Point2D position) {
            // Distance of the position along the segment.
            double length = this.dragCircle.ParameterOf(position);

            // Limit the length along the segment.
            length = System.Math.Max(0, length);
            length = System.Math.Min(this.dragCircle.Length, length);

            // Direction of the segment, from its start to its end.
            EventRunner.Point2D direction = (this.dragCircle.End - this.dragCircle.Start).Normalized();
            EventRunner.Point2D planar = this.dragCircle.Start + (direction * length);

            // Return zero translation in case it is too small.
            EventRunner.Point2D result = position - planar;
            // Below 0.01 in this component, a zero translation is returned so small jitter does
            // not move anything.
            if (result.Length < 0.01) {
                return EventRunner.Point2D.Zero();
            }

            return result;
        }

        /// <summary>Occurs when the dragCircle or the projection are changed.</summary>
        public event Action Changed {
            // Delegates are immutable, so the handler list is rebuilt and swapped in with
            // CompareExchange. The loop retries if another thread changed the field in between, so
            // no concurrent add is lost.
            add {
                Action current;
                Action previous;
                Action combined;
                current = this.switchCallback;
                do {
                    previous = current;
                    combined = (Action)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.switchCallback, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            // Same retry pattern as add. Removing a handler that was never added leaves the list
            // unchanged.
            remove {
                Action current;
                Action previous;
                Action combined;
                current = this.switchCallback;
                do {
                    previous = current;
                    combined = (Action)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.switchCallback, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Releases all unmanaged and optionally managed resources.</summary>
        public void Dispose() {
            // The flag is set first, so IsDisposed is already true while the handlers are being
            // detached.
            this.IsDisposed = true;
            ((Paths.IScene)this.subject.Body).Changed -= this.Recalculate;
            // The handlers are detached in the same set as they were attached in the constructor.
            this.barriers.SegmentsChanged -= this.Recalculate;
            this.projection.Moved -= this.Recalculate;
            this.parentPosition.Frame.Changed -= this.Recalculate;
        }

        /// <summary>Gets a value indicating whether this instance is disposed.</summary>
        /// <value>The disposed state.</value>
        public bool IsDisposed {
            get {
                return this.irremoveable;
            }

            private set {
                this.irremoveable = value;
            }
        }
    }

    /// <summary>An object providing host services for projection.</summary>
    internal class ProjectorFactory : IRenderTargetFactory {
        /// <summary>
        /// Passed to every ProjectedItem this factory creates, so all of them follow the same
        /// indicator.
        /// </summary>
        private readonly IPositionable indicator;

        /// <summary>Initializes a new instance of the <see cref="ProjectorFactory"/> class.</summary>
        /// <param name="indicator">The indicator.</param>
        public ProjectorFactory(IPositionable indicator) {
            this.indicator = indicator;
        }

        /// <summary>Creates a director.</summary>
        /// <param name="scene">The scene.</param>
        /// <param name="index">The index.</param>
        /// <returns>The instance.</returns>
        public IRenderTarget CreateItem(Paths.IScene scene, int index) {
            // Each call creates a new item that subscribes to the indicator and the scene. The
            // caller owns it and must dispose it.
            return new ProjectedItem(this.indicator, scene, index);
        }
    }

    /// <summary>An object providing hover and drag handling for rotating a connector.</summary>
    internal sealed class ConnectorDragBehavior : ProfileFlowBase, DisposableResource, s4dtd.ICellBehavior, System.IDisposable {
        /// <summary>The circumference of circle.</summary>
        private const double FullCircle = 2 * System.Math.PI;

        /// <summary>The angle of one cursor sector.</summary>
        private const double SectorAngle = System.Math.PI / 8;

        /// <summary>The subject.</summary>
        private readonly IPlacement connector;

        /// <summary>The projection.</summary>
        private readonly IPositionable projection;

        /// <summary>The suspender.</summary>
        private readonly IRefreshable2 updateSuspender;

        /// <summary>The hoverer item.</summary>
        private readonly IValueHolder3 highlightingSelection;

        /// <summary>The selection.</summary>
        private readonly IValueHolder3 draggedSelection;

        /// <summary>The position.</summary>
        private readonly Paths.LayoutEngine parentPosition;

        /// <summary>The dragger sequence state.</summary>
        private bool isDragging;

        /// <summary>The pivot position.</summary>
        private EventRunner.Point2D pivot;

        /// <summary>The projection origin.</summary>
        private EventRunner.Point2D origin;

        /// <summary>The position.</summary>
        private EventRunner.Point2D extent;

        /// <summary>Initializes a new instance of the <see cref="ConnectorDragBehavior"/> class.</summary>
        /// <param name="connector">The subject.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="updateSuspender">The suspender.</param>
        /// <param name="highlightingSelection">The hoverer item.</param>
        /// <param name="draggedSelection">The selection.</param>
        /// <param name="barriers">The barriers.</param>
        /// <param name="parentPosition">The position.</param>
        /// <param name="mandatoryService">The mandatory service.</param>
        /// <exception cref="System.ArgumentNullException">If any of parameters is null.</exception>
        public ConnectorDragBehavior(IPlacement connector, IPositionable projection, IRefreshable2 updateSuspender, IValueHolder3 highlightingSelection, IValueHolder3 draggedSelection,
                    IEventSource barriers, Paths.LayoutEngine parentPosition, IProfileHolder mandatoryService) : base(
            new[] {
                new s4dtd.ActionButton("LMB Drag", s4dtd.ActionKind.LeftDrag),
                new s4dtd.ActionButton("Hover", s4dtd.ActionKind.Hover),
            }, mandatoryService) {
            // All arguments are checked before the renderer is built. The renderer attaches
            // handlers, so a null argument throws before any handler is attached.
            ConnectorDragBehavior.ValidateArguments(connector, projection, updateSuspender, highlightingSelection, draggedSelection, barriers, parentPosition);

            this.connector = connector;
            this.projection = projection;
            this.updateSuspender = updateSuspender;
            this.highlightingSelection = highlightingSelection;
            this.draggedSelection = draggedSelection;
            this.parentPosition = parentPosition;
            // The renderer is owned by this behaviour and is released through Dispose.
            base.Frame = new ConnectorProjector(connector.Region, projection, barriers, parentPosition);
        }

        /// <summary>Provides acknowledge from pointer.</summary>
        /// <param name="pointInfo">Object describing point in systems.</param>
        /// <param name="endPoint">The pointer end point.</param>
        public override void OnEntered(EventRunner.ObjectId pointInfo, EventRunner.Point2D endPoint) {
            // Hovering highlights the connector region, and OnDragLeave clears it again.
            this.highlightingSelection.Assign(this.connector.Region.Tag);
            // Sets the rotation cursor as soon as the pointer enters, before any drag starts.
            this.UpdateCursor(endPoint);
        }

        /// <summary>Provides context status from pointer.</summary>
        /// <param name="pointInfo">Object describing point in systems.</param>
        /// <param name="endPoint">The pointer end point.</param>
        public override void OnLeft(EventRunner.ObjectId pointInfo, EventRunner.Point2D endPoint) {
            this.highlightingSelection.Accept(this.connector.Region.Tag);
        }

        /// <summary>Provides a start signaling for implemented imanipulable from pointer.</summary>
        /// <param name="pointInfo">Object describing point in systems.</param>
        /// <param name="endPoint">The pointer end point.</param>
        /// <exception cref="System.InvalidOperationException">If the previous drag didn't ended.</exception>
        public override void OnDragStarted(EventRunner.ObjectId pointInfo, EventRunner.Point2D endPoint) {
            // Start and end must alternate. A second start without an end throws.
            if (this.isDragging) {
                throw new System.InvalidOperationException("irregular drag sequence");
            }

            this.isDragging = true;
            // Paired with Hide in OnDragEnd, so updates stay suspended for the whole drag.
            this.updateSuspender.Show();
            // The connector stays selected while the drag runs, and OnDragEnd releases it.
            this.draggedSelection.Assign(this.connector);
            this.highlightingSelection.Assign(this.connector.Region.Tag);
        }

        /// <summary>Provides a continue signaling for the implemented imanipulable from pointer.</summary>
        /// <param name="pointInfo">Object describing point in systems.</param>
        /// <param name="endPoint">The pointer end point.</param>
        /// <exception cref="System.InvalidOperationException">If the previous was not started.</exception>
        public override void OnDragged(EventRunner.ObjectId pointInfo, EventRunner.Point2D endPoint) {
            // A move without a preceding start throws.
            if (!this.isDragging) {
                throw new System.InvalidOperationException("irregular drag sequence");
            }

            // The connector is rotated first, and then the cursor is set from the same pointer
            // position.
            this.Rotate(endPoint);
            this.UpdateCursor(endPoint);
        }

        /// <summary>
        /// Provides a finishing signaling for the implemented imanipulable from pointer.
        /// </summary>
        /// <param name="pointInfo">Object describing point in systems.</param>
        /// <param name="endPoint">The pointer end point.</param>
        /// <exception cref="System.InvalidOperationException">If the previous was not started.</exception>
        public override void OnDragEnded(EventRunner.ObjectId pointInfo, EventRunner.Point2D endPoint) {
            // An end without a preceding start throws.
            if (!this.isDragging) {
                throw new System.InvalidOperationException("irregular drag sequence");
            }

            // Selection, highlight and suspension are released in reverse order of OnDragStart,
            // before the rotation is applied.
            this.draggedSelection.Accept(this.connector);
            this.highlightingSelection.Accept(this.connector.Region.Tag);
            this.updateSuspender.Hide();
            // The rotation is applied once per drag, not on every move.
            this.connector.Apply();
            // The flag is cleared only after Apply. If Apply throws, the flag stays set and the
            // next OnDragStart throws.
            this.isDragging = false;
            // The cursor goes back to its default once the drag ends.
            base.Presenter.ViewMode = s4dtg.CursorType.Default;
        }

        /// <summary>Releases all unmanaged and optionally managed resources.</summary>
        public void Dispose() {
            ((System.IDisposable)this.Frame).Dispose();
        }

        /// <summary>Rotates the connector towards the given position.</summary>
        /// <param name="position">The position to rotate to.</param>
        private void Rotate(EventRunner.Point2D position) {
            // Positions are read again on every move, since the connector and the projection can
            // change during a drag.
            this.UpdatePositions();
            double addend = Paths.AngleCalculator.Compute(this.pivot, this.origin, this.extent, position);
            // NaN means no angle could be computed. The cursor shows NotAllowed and the scale is
            // left unchanged.
            if (double.IsNaN(addend)) {
                base.Presenter.ViewMode = s4dtg.CursorType.NotAllowed;
                return;
            }

            // The angle wraps at a full turn: 6.0 + 0.5 = 6.5 becomes about 0.217. C# % keeps the
            // sign, so a negative sum stays in (-2π, 0].
            this.connector.Scale = (this.connector.Scale + addend) % ConnectorDragBehavior.FullCircle;
        }

        /// <summary>Displays target in its position.</summary>
        /// <param name="position">The position to show.</param>
        private void UpdateCursor(EventRunner.Point2D position) {
            // Pivot and pointer go through the same mapping, so the direction is measured in a
            // single frame.
            EventRunner.Point2D unitVector = this.parentPosition.WorldMapping().Unmap(this.pivot);
            EventRunner.Point2D direction = this.parentPosition.WorldMapping().Unmap(position) - unitVector;
            // Angle of the drag direction. GetCursor turns it into a cursor.
            double angle = global::Geometry.Angle2.Atan2(direction.X, direction.Y);
            base.Presenter.ViewMode = ConnectorDragBehavior.GetCursor(angle);
        }

        /// <summary>Calculates the position.</summary>
        private void UpdatePositions() {
            // Pivot of the rotation, taken from the connector origin.
            this.pivot = this.projection.Location.ProjectToPlane(((Paths.IScene)this.connector.Origin).Inverse(this.connector.Origin.Position.Origin));
            // Start and end of the region, in the same frame as the pivot.
            this.origin = this.projection.Location.ProjectToPlane(((Paths.IScene)this.connector.Region.Body).Inverse(this.connector.Region.Origin));
            this.extent = this.projection.Location.ProjectToPlane(Paths.ShapeExtensions.GetDirectionFromOrigin((Paths.IScene)this.connector.Region.Body, this.connector.Region.Extent));
        }

        /// <summary>Returns the optimal cursor for displaying rotation.</summary>
        /// <param name="angle">The angle.</param>
        /// <returns>The cursor state.</returns>
        private static s4dtg.CursorType GetCursor(double angle) {
            // Splits the turn into 16 sectors of π/8. An angle of 0.3 gives sector 0, and 0.5
            // gives sector 1.
            System.Int32 sector = System.Convert.ToInt32(System.Math.Floor(angle / ConnectorDragBehavior.SectorAngle));

            // Merge neighbouring sectors into eight direction sectors.
            sector = (sector + 1) % 16;
            // Integer division joins each pair of sectors into one of eight keys, 0 to 7.
            sector /= 2;
            // Opposite directions share a cursor, because keys 4 to 7 repeat the cursors of keys 0
            // to 3.
            return ConnectorDragBehavior.cursorBySector[sector];
        }

        /// <summary>Throws an exception if any of arguments is null.</summary>
        /// <param name="connector">The subject.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="updateSuspender">The suspender.</param>
        /// <param name="highlightingSelection">The hoverer item.</param>
        /// <param name="draggedSelection">The selection.</param>
        /// <param name="barriers">The barriers.</param>
        /// <param name="parentPosition">The position.</param>
        ///
        /// <exception cref="System.ArgumentNullException">If any of parameters is null.</exception>
        private static void ValidateArguments(IPlacement connector, IPositionable projection, IRefreshable2 updateSuspender, IValueHolder3 highlightingSelection, IValueHolder3 draggedSelection,
                          IEventSource barriers, Paths.LayoutEngine parentPosition) {
            // Each argument is checked in turn, so the exception names the first one that is null.
            ConnectorDragBehavior.ThrowIfNull(connector, "connector");
            ConnectorDragBehavior.ThrowIfNull(projection, "projection");
            ConnectorDragBehavior.ThrowIfNull(updateSuspender, "updateSuspender");
            ConnectorDragBehavior.ThrowIfNull(highlightingSelection, "highlightingSelection");
            ConnectorDragBehavior.ThrowIfNull(draggedSelection, "draggedSelection");
            ConnectorDragBehavior.ThrowIfNull(barriers, "barriers");
            ConnectorDragBehavior.ThrowIfNull(parentPosition, "parentPosition");
        }

        /// <summary>Throws exception if the given value is null.</summary>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The description.</param>
        ///
        /// <exception cref="System.ArgumentNullException">If <paramref name="value"/> is null.</exception>
        private static void ThrowIfNull(object value, string name) {
            // Shared null check. The name goes into the ArgumentNullException.
            if (value == null) {
                throw new System.ArgumentNullException(name);
            }
        }

        /// <summary>Maps point direction to cursor state.</summary>
        private static readonly Dictionary<System.Int32, s4dtg.CursorType> cursorBySector =
            new Dictionary<System.Int32, s4dtg.CursorType> {
                { 0, s4dtg.CursorType.Direction0 },
                { 1, s4dtg.CursorType.Direction45 },
                { 2, s4dtg.CursorType.Direction90 },
                { 3, s4dtg.CursorType.Direction135 },
                { 4, s4dtg.CursorType.Direction0 },
                { 5, s4dtg.CursorType.Direction45 },
                { 6, s4dtg.CursorType.Direction90 },
                { 7, s4dtg.CursorType.Direction135 },
            };
    }

    /// <summary>An object providing host services for projection.</summary>
    internal class DragBehaviorFactory : ILayerFactory {
        private readonly IRefreshable2 suspender;
        private readonly IValueHolder3 elementSuspenderItem;
        private readonly IValueHolder3 selection;
        private readonly IEventSource barriers;
        private readonly IProfileHolder mandatoryService;
        private Units2.IWorker acousticModeMementoManager;

        /// <summary>Initializes a new instance of the <see cref="DragBehaviorFactory"/> class.</summary>
        /// <param name="suspender">The suspender.</param>
        /// <param name="suspenderItem">The suspender item.</param>
        /// <param name="selection">The selection.</param>
        /// <param name="barriers">The barrier system.</param>
        /// <param name="mandatoryService">The affinity service.</param>
        /// <param name="mementoManager">The undo service.</param>
        public DragBehaviorFactory(IRefreshable2 suspender, IValueHolder3 suspenderItem, IValueHolder3 selection, IEventSource barriers, IProfileHolder mandatoryService,
                    Units2.IWorker mementoManager) {
            // Only passed on to DragEditMode. The factory itself does not use it.
            this.acousticModeMementoManager = mementoManager;
            this.suspender = suspender;
            this.elementSuspenderItem = suspenderItem;
            this.selection = selection;
            this.barriers = barriers;
            this.mandatoryService = mandatoryService;
        }

        /// <summary>Creates a director for the described situation.</summary>
        /// <param name="entry">The frame entry.</param>
        /// <param name="position">The position.</param>
        /// <param name="indicator">The indicator.</param>
        /// <returns>The instance.</returns>
        public DisposableResource CreateBehavior(
            IFrameEntry entry,
            Paths.LayoutEngine position,
            IPositionable indicator) {
            // Each call creates a new behaviour, and the caller owns and disposes it.
            return new DragEditMode(entry, indicator, this.suspender, this.elementSuspenderItem, this.selection, this.barriers, position,
                this.mandatoryService, this.acousticModeMementoManager);
        }
    }

    /// <summary>An object providing interface mandatory director.</summary>
    internal class ConnectorDragFactory : ILayerBuilder {
        private readonly IRefreshable2 suspender;
        private readonly IValueHolder3 suspenderItem;
        private readonly IValueHolder3 selection;
        private readonly IProfileHolder mandatoryService;
        private readonly IEventSource barriers;

        /// <summary>Initializes a new instance of the <see cref="ConnectorDragFactory"/> class.</summary>
        /// <param name="suspender">The suspender.</param>
        /// <param name="suspenderItem">The suspender item.</param>
        /// <param name="selection">The selection.</param>
        /// <param name="mandatoryService">The affinity service.</param>
        /// <param name="barriers">The barrier system.</param>
        public ConnectorDragFactory(IRefreshable2 suspender, IValueHolder3 suspenderItem, IValueHolder3 selection, IProfileHolder mandatoryService, IEventSource barriers) {
            this.suspender = suspender;
            this.suspenderItem = suspenderItem;
            this.selection = selection;
            this.mandatoryService = mandatoryService;
            this.barriers = barriers;
        }

        /// <summary>Gets the projection mandatory service.</summary>
        /// <param name="placement">The subject.</param>
        /// <param name="position">The position.</param>
        /// <param name="indicator">The indicator.</param>
        /// <returns>The mandatory service.</returns>
        public DisposableResource CreateBehavior(IPlacement placement, Paths.LayoutEngine position, IPositionable indicator) {
            // Each call creates a new behaviour. It checks every argument and throws
            // ArgumentNullException if one is null.
            return new ConnectorDragBehavior(placement, indicator, this.suspender, this.suspenderItem, this.selection, this.barriers, position, this.mandatoryService);
        }
    }

    /// <summary>An object providing host services for projection.</summary>
    internal sealed class ContextMenuBehavior : ChartEditor.EditToolBase {
        /// <summary>The picture exporter.</summary>
        private readonly IPlaybackControl boundaries;

        /// <summary>The savetoclipboard context menu item.</summary>
        private readonly s4dtg.IChange savetoclipboardMenuItem;

        /// <summary>The savetofile context menu item.</summary>
        private readonly s4dtg.IChange saveToFileMenuItem;

        /// <summary>Initializes a new instance of the <see cref="ContextMenuBehavior"/> class.</summary>
        /// <param name="exporter">The picture exporter.</param>
        /// <param name="contextMenu">The menu.</param>
        /// <param name="saveToClipboardMenuItem">The save to clipboard menu item.</param>
        /// <param name="saveToFileMenuItem">The file menu item.</param>
        public ContextMenuBehavior(IPlaybackControl exporter, s4dtg.ChangeLogBase contextMenu, s4dtg.IChange saveToClipboardMenuItem, s4dtg.IChange saveToFileMenuItem)
            : base(
                new[] { new s4dtd.ActionButton("RMB Menu", s4dtd.ActionKind.RightButtonMenu)
                }) {
            // All four arguments are checked before the menu is changed, so a null argument leaves
            // the menu untouched.
            ContextMenuBehavior.ThrowIfNull(exporter, "sideViewPictureExporter");
            ContextMenuBehavior.ThrowIfNull(contextMenu, "contextMenu");
            ContextMenuBehavior.ThrowIfNull(saveToClipboardMenuItem, "saveToClipboardMenuItem");
            ContextMenuBehavior.ThrowIfNull(saveToFileMenuItem, "saveToFileMenuItem");

            this.boundaries = exporter;
            this.savetoclipboardMenuItem = saveToClipboardMenuItem;
            this.saveToFileMenuItem = saveToFileMenuItem;
            // The clipboard item is added first, so it is listed above the export item.
            contextMenu.Items.Add(this.savetoclipboardMenuItem);
            contextMenu.Items.Add(this.saveToFileMenuItem);
            // The menu that was passed in becomes the behaviour's context menu.
            base.Session = contextMenu;
            // This behaviour draws nothing, so it uses a renderer that does nothing.
            base.Frame = new NoOpEditState();
        }

        /// <summary>Initializes a new instance of the <see cref="ContextMenuBehavior"/> class.</summary>
        /// <param name="exporter">The picture exporter.</param>
        public ContextMenuBehavior(IPlaybackControl exporter)
            : this(exporter, new ChartEditor.ChangeSet(),
                  new ChartEditor.ChangeItem { Title = BRASATRA.Focus.Strings.CommonLabelCopyPictureToClipboard, Caption = string.Empty },
                  new ChartEditor.ChangeItem { Title = BRASATRA.Focus.Strings.CommonLabelExportPicture, Caption = string.Empty }) {
        }

        /// <summary>Handles the menu click event.</summary>
        /// <param name="pointInfo">The point info.</param>
        ///
        /// <exception cref="System.ArgumentException">The menu item.</exception>
        public override void OnActivated(EventRunner.ObjectId pointInfo) {
            // The click is matched to an item by comparing identifiers.
            if (pointInfo.Value == this.savetoclipboardMenuItem.Origin.Value) {
                this.boundaries.CopyToClipboard();
            } else if (pointInfo.Value == this.saveToFileMenuItem.Origin.Value) {
                this.boundaries.SaveToFile();
            } else {
                // A click on any other menu item throws, so every item added to this menu needs a
                // branch here.
                throw new System.ArgumentException("Not supported RMBMenuTreeItem.");
            }
        }

        /// <summary>Throws exception if the given value is null.</summary>
        /// <param name="value">The value to check.</param>
        /// <param name="name">The description.</param>
        ///
        /// <exception cref="System.ArgumentNullException">If <paramref name="value"/> is null.</exception>
        private static void ThrowIfNull(object value, string name) {
            // Shared null check. The name goes into the ArgumentNullException.
            if (value == null) {
                throw new System.ArgumentNullException(name);
            }
        }
    }

    /// <summary>An object providing interface mandatory behavior.</summary>
    internal class RootNode : TreeNode2, s4dtd.IGridNode {
        /// <summary>Initializes a new instance of the <see cref="RootNode"/> class.</summary>
        /// <param name="subject">The subject.</param>
        /// <param name="batchWriter">The batch writer.</param>
        public RootNode(IPositionable subject, IBatchWriter2 batchWriter) : base(0, new UndefinedEditMode(subject, batchWriter)) {
            // do nothing
        }
    }

    /// <summary>An object providing interface barrier divisionDirector.</summary>
    internal class ViewFactory : ISegmentFinder {
        private readonly IPointResolver barriers;
        private readonly IRefreshable2 suspender;
        private readonly IValueTransform snappingGetter;
        private readonly IProfileHolder mandatoryService;

        /// <summary>Initializes a new instance of the <see cref="ViewFactory"/> class.</summary>
        /// <param name="barriers">The barriers.</param>
        /// <param name="suspender">The suspender.</param>
        /// <param name="snappingGetter">The snapping getter.</param>
        /// <param name="mandatoryService">The affinity service.</param>
        public ViewFactory(IPointResolver barriers, IRefreshable2 suspender, IValueTransform snappingGetter, IProfileHolder mandatoryService) {
            this.barriers = barriers;
            this.suspender = suspender;
            this.snappingGetter = snappingGetter;
            this.mandatoryService = mandatoryService;
        }

        /// <summary>Gets the projection mandatory service.</summary>
        /// <param name="indicator">The indicator.</param>
        /// <returns>The mandatory service.</returns>
        public IHoverSegment CreateView(IGroupNode2 indicator) {
            // Each call creates a new tool that shares the barriers, the suspender and the
            // snapping transform.
            return new RotateHandleTool(indicator, this.barriers, this.suspender, this.snappingGetter, this.mandatoryService);
        }
    }

    /// <summary>An object providing host services for projection.</summary>
    internal class ProjectedItem : IRenderTarget, ISession2, s4dtd.IGridNode, IDisposable {
        /// <summary>The another updateSuspenders.</summary>
        private readonly HashSet<s4dtd.ICellBehavior> updateSuspenders;

        /// <summary>The indicator.</summary>
        private readonly IPositionable indicator;

        /// <summary>The suspender.</summary>
        private readonly Paths.IScene suspender;

        /// <summary>The parent position.</summary>
        private Paths.LayoutEngine parentPosition;

        /// <summary>The translation.</summary>
        private EventRunner.ObjectId translation;

        /// <summary>The weigth.</summary>
        private System.Int32 weigth;

        /// <summary>The move notifier.</summary>
        private Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> moveNotifier;

        /// <summary>The can move notifier.</summary>
        private Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> canMoveNotifier;

        /// <summary>The set parent position to notifier.</summary>
        private Action<s4dtd.IGridNode> setParentPositionToNotifier;

        /// <summary>The positioning notifier mandatory status.</summary>
        private Action<s4dtd.IGridNode> setPositioningNotifierMandatoryStatus;

        /// <summary>The navigation notifier mandatory status.</summary>
        private Action<s4dtd.IGridNode> setNavigatingNotifierMandatoryStatus;

        /// <summary>The positioning notifier obsolete status.</summary>
        private Action<s4dtd.IGridNode> setPositioningNotifierObsoleteStatus;

        /// <summary>The navigation notifier obsolete status.</summary>
        private Action<s4dtd.IGridNode> setNavigatingNotifierObsoleteStatus;

        /// <summary>Initializes a new instance of the <see cref="ProjectedItem"/> class.</summary>
        /// <param name="subject">The subject.</param>
        /// <param name="scene">The scene.</param>
        /// <param name="index">The weigth.</param>
        public ProjectedItem(IPositionable subject, Paths.IScene scene, System.Int32 index) {
            // Layout must exist before UpdateLayout runs, because UpdateLayout writes into it.
            this.Layout = new Paths.LayoutEngine();
            // Descriptor for this item. It is created here and never replaced.
            this.translation = new EventRunner.ObjectId();

            this.indicator = subject;
            // The item follows moves of the indicator, and Dispose detaches this handler.
            this.indicator.Moved += this.UpdateLayout;

            this.suspender = scene;
            ((Paths.IScene)this.suspender).Changed += this.UpdateLayout;

            this.weigth = index;
            // The drag target set is created before the first layout pass.
            this.updateSuspenders = new HashSet<s4dtd.ICellBehavior>();
            // The first layout pass gives Layout its value before any event fires.
            this.UpdateLayout();
        }

        /// <summary>Gets the subordinates.</summary>
        /// <value>The subordinates.</value>
        public ICollection<s4dtd.IGridNode> Children {
            get {
                // A new empty list on every call: this item has no children, and changes to the
                // returned list are lost.
                return new List<s4dtd.IGridNode>();
            }
        }

        /// <summary>Gets the parent position.</summary>
        /// <value>The parent position.</value>
        public Paths.LayoutEngine Layout {
            get {
                return this.parentPosition;
            }

            private set {
                this.parentPosition = value;
            }
        }

        /// <summary>Gets the suspenders.</summary>
        /// <value>The suspenders.</value>
        public ICollection<s4dtd.ICellBehavior> Tools {
            get {
                // Returns the live set, so callers see each target added or removed later.
                return this.updateSuspenders;
            }
        }

        /// <summary>Gets a value indicating whether this instance is visible.</summary>
        /// <value>Always true.</value>
        public bool IsEnabled {
            get {
                // The item is always visible.
                return true;
            }
        }

        /// <summary>Gets the translation.</summary>
        /// <value>The translation.</value>
        public EventRunner.ObjectId Id {
            get {
                return this.translation;
            }

            private set {
                this.translation = value;
            }
        }

        /// <summary>Gets the weigth.</summary>
        /// <value>The weigth.</value>
        public System.Int32 Level {
            get {
                return this.weigth;
            }

            private set {
                this.weigth = value;
            }
        }

        /// <summary>Occurs when the children change.</summary>
        public event Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> ChildrenAdded {
            // Same lock-free pattern as the other events: the delegate is rebuilt and swapped in
            // with CompareExchange, and the loop retries if another thread changed the field.
            add {
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> current;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> previous;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> combined;
                current = this.moveNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.moveNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> current;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> previous;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> combined;
                current = this.moveNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>>)
                        System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.moveNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Occurs when the siblings change.</summary>
        public event Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> ChildrenRemoved {
            add {
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> current;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> previous;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> combined;
                current = this.canMoveNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.canMoveNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> current;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> previous;
                Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>> combined;
                current = this.canMoveNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode, ICollection<s4dtd.IGridNode>>)
                        System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.canMoveNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Occurs when the layout is refreshed.</summary>
        public event Action<s4dtd.IGridNode> Changed {
            add {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setParentPositionToNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setParentPositionToNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setParentPositionToNotifier;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setParentPositionToNotifier, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Occurs when the drag targets change.</summary>
        public event Action<s4dtd.IGridNode> ToolsChanged {
            add {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setPositioningNotifierMandatoryStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setPositioningNotifierMandatoryStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setPositioningNotifierMandatoryStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setPositioningNotifierMandatoryStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Occurs when the item is removed.</summary>
        public event Action<s4dtd.IGridNode> EnabledChanged {
            add {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setNavigatingNotifierMandatoryStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setNavigatingNotifierMandatoryStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setNavigatingNotifierMandatoryStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setNavigatingNotifierMandatoryStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Occurs when the item is selected.</summary>
        public event Action<s4dtd.IGridNode> LevelChanged {
            add {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setPositioningNotifierObsoleteStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setPositioningNotifierObsoleteStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setPositioningNotifierObsoleteStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setPositioningNotifierObsoleteStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Occurs when the item is deselected.
        /// </summary>
        public event Action<s4dtd.IGridNode> Updated {
            add {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setNavigatingNotifierObsoleteStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setNavigatingNotifierObsoleteStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }

            remove {
                Action<s4dtd.IGridNode> current;
                Action<s4dtd.IGridNode> previous;
                Action<s4dtd.IGridNode> combined;
                current = this.setNavigatingNotifierObsoleteStatus;
                do {
                    previous = current;
                    combined = (Action<s4dtd.IGridNode>)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(
                        ref this.setNavigatingNotifierObsoleteStatus, combined, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>Releases all unmanaged and optionally managed resources.</summary>
        public void Dispose() {
            // Detaches the two handlers attached in the constructor. Without this, the item stays
            // reachable from the indicator and the scene.
            this.indicator.Moved -= this.UpdateLayout;
            ((Paths.IScene)this.suspender).Changed -= this.UpdateLayout;
        }

        /// <summary>Adds the update suspender.</summary>
        /// <param name="target">The suspender.</param>
        public void OnTargetAdded(s4dtd.ICellBehavior target) {
            // HashSet ignores a target that is already present, but the event is raised either
            // way.
            this.updateSuspenders.Add(target);
            EventRunner.EventRaiser.Raise<s4dtd.IGridNode>(this.setPositioningNotifierMandatoryStatus, this);
        }

        /// <summary>Removes the update suspender.</summary>
        /// <param name="target">The suspender.</param>
        public void OnTargetRemoved(s4dtd.ICellBehavior target) {
            // Removing a target that is not in the set is a no-op, but the event is still raised.
            this.updateSuspenders.Remove(target);
            EventRunner.EventRaiser.Raise<s4dtd.IGridNode>(this.setPositioningNotifierMandatoryStatus, this);
        }

        /// <summary>Initializes the parent position.</summary>
        private void UpdateLayout() {
            // The layout origin is the scene point mapped through the indicator location.
            // Listeners are notified after it is set.
            this.Layout.Frame.Offset = this.indicator.Location.ProjectToPlane(this.suspender.Position.Origin);
            EventRunner.EventRaiser.Raise<s4dtd.IGridNode>(this.setParentPositionToNotifier, this);
        }
    }

    /// <summary>The transition positioner.</summary>
    internal class DragOffsetCalculator {
        private readonly Paths.LayoutEngine parentOperator;
        private readonly IPositionable indicator;
        private EventRunner.Point2D parameter;

        /// <summary>Initializes a new instance of the <see cref="DragOffsetCalculator"/> class.</summary>
        /// <param name="parentOperator">The parent positioner.</param>
        /// <param name="indicator">The indicator.</param>
        public DragOffsetCalculator(Paths.LayoutEngine parentOperator, IPositionable indicator) {
            this.parentOperator = parentOperator;
            this.indicator = indicator;
        }

        /// <summary>Updates translation position before new drag starts.</summary>
        /// <param name="startPoint">The start point.</param>
        public void SetStartPoint(EventRunner.Point2D startPoint) {
            // Must be called before CalculateOffset. Until then the start point has its default
            // value.
            this.parameter = startPoint;
        }

        /// <summary>Calculates the translation from the start point to the given position.</summary>
        /// <param name="position">The position to which the translation is desired.</param>
        /// <returns>The translation.</returns>
        public EventRunner.Point3D CalculateOffset(EventRunner.Point2D position) {
            // Both points go through the same two mappings, so the offset is a plain difference. A
            // start mapped to (1,2,0) and a position mapped to (4,6,0) give (3,4,0).
            return this.indicator.Location.ToWorldPoint(this.parentOperator.WorldMapping().Unmap(position)) - this.indicator.Location.ToWorldPoint(this.parentOperator.WorldMapping().Unmap(this.parameter));
        }
    }
}
