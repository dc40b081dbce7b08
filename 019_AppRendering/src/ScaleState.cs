/*
 * Drag state for one handle: SelectState sets the handle through SetHandle and then switches here.
 * Enter stores the world and screen positions and a ScaleFactors built from the view scale, then
 * reports the drag start. Each pointer move updates the shared positions and reports a drag. The
 * drag ends and returns to MoveState on a release of the handle's own button, on the pointer
 * leaving the view, or on ObjectChanged for the current node. Every point reaches the target in
 * the current node's local coordinates.
 */
namespace s4dtd
{
    #region Using Directives

    using Agents;
    using S4.Core;
    using s4dtg;
    using System;

    #endregion

    internal class ScaleState : EditState
    {
        #region Declarations

        private readonly CellState state;
        private readonly IStateSet states;
        private readonly EditGraph graph;
        private readonly IViewScale viewScale;
        private ActionButton handle;
        private Point2D startPosition;
        private Point2D startScreenPosition;
        private ScaleFactors startScale;
        /// <summary>
        /// Makes Finish run once per entry, so OnDragEnded is not sent twice when several end
        /// conditions arrive; Enter resets it.
        /// </summary>
        private Boolean finished;

        #endregion

        #region Constructors

        public ScaleState(IStateSet states, EditGraph graph, CellState state, IViewScale viewScale)
        {
            this.states = states;
            this.graph = graph;
            this.state = state;
            this.viewScale = viewScale;
        }

        #endregion

        #region Public Methods

        public void SetHandle(ActionButton handle)
        {
            this.handle = handle;
        }

        public override void Enter()
        {
            this.finished = false;

            this.startPosition = this.state.WorldPosition;
            this.startScreenPosition = this.state.ScreenPosition;
            this.startScale = new ScaleFactors(this.viewScale);

            this.state.CurrentTarget.OnDragStarted(this.handle.Id, this.ToLocal(this.state.WorldPosition));
        }

        public override void Resume() { }

        public override void OnObjectChanged(ObjectId id)
        {
            if (this.state.CurrentNode.Id == id)
            {
                this.Finish(this.states.MoveState);
            }
        }

        public override void OnPointerUp(EventClickMouseButton input)
        {
            // Only the button matching the handle's kind ends the drag; for a LeftDrag handle, a
            // right release is ignored.
            Boolean leftReleased = this.handle.Kind == ActionKind.LeftDrag && input == EventClickMouseButton.Left;
            Boolean middleReleased = this.handle.Kind == ActionKind.MiddleHandle && input == EventClickMouseButton.Middle;
            Boolean rightReleased = this.handle.Kind == ActionKind.RightHandle && input == EventClickMouseButton.Right;

            if (leftReleased | middleReleased | rightReleased)
            {
                this.Finish(this.states.MoveState);
            }
        }

        public override void OnDrag(Point2D position, Point2D screenPosition)
        {
            this.state.WorldPosition = position;
            this.state.ScreenPosition = screenPosition;

            this.state.CurrentTarget.OnDragged(this.handle.Id, this.ToLocal(this.CurrentPosition()));
        }

        /// <summary>
        /// Converts a screen offset into world units using the scale stored at Enter: offset (10,
        /// 4) at scale (2, 0.5) gives (5, 8).
        /// </summary>
        public Point2D ScalePoint(Point2D offset)
        {
            return new Point2D(offset.X / this.startScale.ScaleX, offset.Y / this.startScale.ScaleY);
        }

        public override void OnEscape()
        {
            // Clearing PointerActive keeps MoveState.Enter from picking at the last position.
            this.state.PointerActive = false;

            this.Finish(this.states.MoveState);
        }

        #endregion

        #region Private Methods

        private void Finish(State next)
        {
            if (this.finished)
            {
                return;
            }

            this.finished = true;

            this.state.CurrentTarget.OnDragEnded(this.handle.Id, this.ToLocal(this.CurrentPosition()));

            this.RaiseFinished(next);
        }

        /// <summary>
        /// A disabled handle follows the raw world position. Otherwise the screen movement since
        /// Enter is scaled and added to the start: start (100, 50), screen moved by (20, -10) and
        /// scale 2 give (110, 45).
        /// </summary>
        private Point2D CurrentPosition()
        {
            if (!this.handle.IsEnabled)
            {
                return this.state.WorldPosition;
            }

            Point2D offset = this.state.ScreenPosition - this.startScreenPosition;
            Point2D scaled = this.ScalePoint(offset);

            return this.startPosition + scaled;
        }

        private Point2D ToLocal(Point2D point)
        {
            return this.graph.ToLocal(this.state.CurrentNode.Id, point);
        }

        #endregion
    }
}
