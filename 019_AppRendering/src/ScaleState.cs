namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Shapes;
    using Model;
    using S4.Core.Data.Objects;
    using System;

    #endregion

    /// <summary>
    /// Drag mode for a scale handle; ends on release of the handle's own button, Escape, or a
    /// change to the current node.
    /// </summary>
    internal class ScaleState : EditState
    {
        #region Declarations

        private readonly CellState state;
        private readonly IStateSet states;
        private readonly EditGraph graph;
        private readonly IViewScale viewScale;
        private Annotation handle;
        private Vector startPosition;
        private Vector startScreenPosition;
        private ScaleFactors startScale;
        /// <summary>
        /// Guards Finish so EndScale runs only once per entry even if several end triggers arrive.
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

        public void SetHandle(Annotation handle)
        {
            this.handle = handle;
        }

        /// <summary>
        /// SetHandle must run before entry; the start positions and scale are captured here for
        /// relative dragging.
        /// </summary>
        public override void Enter()
        {
            this.finished = false;

            this.startPosition = this.state.WorldPosition;
            this.startScreenPosition = this.state.ScreenPosition;
            this.startScale = new ScaleFactors(this.viewScale);

            this.state.CurrentTarget.UpdateBounds(this.handle.Id, this.ToLocal(this.state.WorldPosition));
        }

        public override void Exit() { }

        public override void OnObjectChanged(Handle id)
        {
            if (this.state.CurrentNode.Id == id)
            {
                this.Finish(this.states.MoveState);
            }
        }

        public override void OnPointerUp(InputAction input)
        {
            Boolean leftReleased = this.handle.Action == ButtonAction.LeftHandle && input == InputAction.Left;
            Boolean middleReleased = this.handle.Action == ButtonAction.MiddleHandle && input == InputAction.Middle;
            Boolean rightReleased = this.handle.Action == ButtonAction.RightHandle && input == InputAction.Right;

            // Only the button bound to this handle ends the scale; releasing another button is
            // ignored.
            if (leftReleased | middleReleased | rightReleased)
            {
                this.Finish(this.states.MoveState);
            }
        }

        public override void OnDrag(Vector position, Vector screenPosition)
        {
            this.state.WorldPosition = position;
            this.state.ScreenPosition = screenPosition;

            this.state.CurrentTarget.BeginScale(this.handle.Id, this.ToLocal(this.CurrentPosition()));
        }

        /// <summary>
        /// Converts a screen offset into world units using the scale at entry, e.g. an offset of
        /// (10, 4) at scale (2, 2) gives (5, 2).
        /// </summary>
        public Vector ScalePoint(Vector offset)
        {
            return new Vector(offset.X / this.startScale.ScaleX, offset.Y / this.startScale.ScaleY);
        }

        public override void OnEscape()
        {
            this.state.PointerActive = false;

            this.Finish(this.states.MoveState);
        }

        #endregion

        #region Private Methods

        private void Finish(StateBase next)
        {
            if (this.finished)
            {
                return;
            }

            this.finished = true;

            this.state.CurrentTarget.EndScale(this.handle.Id, this.ToLocal(this.CurrentPosition()));

            this.ChangeState(next);
        }

        /// <summary>
        /// Relative handles move from the start point by the scaled screen delta instead of
        /// following the world pointer directly.
        /// </summary>
        private Vector CurrentPosition()
        {
            if (!this.handle.IsRelative)
            {
                return this.state.WorldPosition;
            }

            Vector offset = this.state.ScreenPosition - this.startScreenPosition;
            Vector scaled = this.ScalePoint(offset);

            return this.startPosition + scaled;
        }

        private Vector ToLocal(Vector point)
        {
            return this.graph.ToLocal(this.state.CurrentNode.Id, point);
        }

        #endregion
    }
}
