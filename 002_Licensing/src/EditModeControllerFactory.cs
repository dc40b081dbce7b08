/*
 * EditModeFactory keeps the projection, position updater, groups, hit tester and profile, and
 * creates a new InsertReceiverTool for each node and grid context it is given. UndefinedEditMode
 * is a cell behavior that handles only hover. While the pointer enters or moves over its cell, it
 * turns each screen point into a world point and writes it to a batch writer, and it flushes that
 * writer when the pointer leaves. Press, release, drag and activation calls throw.
 */
namespace Licensing
{
    class EditModeFactory : IEventSource2
    {
        private readonly IPositionable projection;
        private readonly IPositionUpdater positionUpdater;
        private readonly IObservableSeries<IGroupNode2> groups;
        private readonly IHitTester hitTester;
        private readonly IProfileHolder profile;
        public EditModeFactory(
            IPositionable projection,
            IPositionUpdater positionUpdater,
            IObservableSeries<IGroupNode2> groups,
            IHitTester hitTester,
            IProfileHolder profile)
        {
            this.projection = projection;
            this.positionUpdater = positionUpdater;
            this.groups = groups;
            this.hitTester = hitTester;
            this.profile = profile;
        }
        /// <summary>
        /// Returns a fresh tool on every call; the stored dependencies are shared by all the tools
        /// it creates.
        /// </summary>
        public ISelectSegment CreateMode(
            IExecutableNode node,
            Canvas2D.IGridContext context)
        {
            return new InsertReceiverTool(
                node,
                projection,
                positionUpdater,
                groups,
                context,
                hitTester,
                profile);
        }
    }
    /// <summary>
    /// Declares only a hover binding. Any press, release, drag or activation that reaches this mode
    /// throws InvalidOperationException.
    /// </summary>
    class UndefinedEditMode : Canvas2D.ICellBehavior
    {
        private readonly IPositionable projection;
        private readonly IBatchWriter2 writer;
        private EventRunner.ObjectId state;
        private Canvas2D.Curve renderer;
        private System.Collections.Generic.ICollection<Canvas2D.ActionButton>
        bindings;
        private s4dtg.ChangeLogBase cursor;
        /// <summary>
        /// Both arguments are guarded against null. Context gets a new ObjectId, Frame gets an
        /// empty NoOpEditState, and the binding list holds only the hover action.
        /// </summary>
        public UndefinedEditMode(
            IPositionable projection,
            IBatchWriter2 writer)
        {
            Validation.ArgumentGuard.ThrowIfNull(projection);
            Validation.ArgumentGuard.ThrowIfNull(writer);
            this.projection = projection;
            this.writer = writer;
            Context = new EventRunner.ObjectId();
            Frame = new NoOpEditState();
            EditModes = new System.Collections.Generic.List<Canvas2D.ActionButton>
            {
                new Canvas2D.ActionButton(
                    "Hover",
                    Canvas2D.ActionKind.Hover)
            };
        }
        public EventRunner.ObjectId Context
        {
            get { return state; }
            private set { state = value; }
        }
        public Canvas2D.Curve Frame
        {
            get { return renderer; }
            private set { renderer = value; }
        }
        public System.Collections.Generic.ICollection<Canvas2D.ActionButton>
        EditModes
        {
            get { return bindings; }
            private set { bindings = value; }
        }
        public s4dtg.ChangeLogBase Session
        {
            get { return cursor; }
            private set { cursor = value; }
        }
        public void OnPressed(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
        public void OnReleased(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
        public void OnEntered(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // Converts the screen point to world coordinates through the projection's current
            // location before writing it.
            EventRunner.Point3D worldPoint = projection.Location.ToWorldPoint(point);
            writer.Write(worldPoint);
        }
        public void OnMoved(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // Runs on each move while hovering, so the writer receives one world point per pointer
            // event.
            EventRunner.Point3D worldPoint = projection.Location.ToWorldPoint(point);
            writer.Write(worldPoint);
        }
        public void OnLeft(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // Leaving the cell flushes the points written since the pointer entered.
            writer.Flush();
        }
        public void OnDragStarted(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
        public void OnDragged(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
        public void OnDragEnded(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
        public void OnActivated(EventRunner.ObjectId id)
        {
            throw new System.InvalidOperationException(
                "This edit mode is not defined.");
        }
    }
}
