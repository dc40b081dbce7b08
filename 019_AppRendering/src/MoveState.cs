/*
 * Idle state. Each pointer move records the world and screen positions, marks the pointer active
 * and picks at the new world position. When the pick finds a target with at least one edit mode,
 * the node and target are stored in the shared CellState and SelectState takes over; otherwise the
 * state stays.
 */
namespace s4dtd
{
    #region Using Directives

    using S4.Core;
    using System;

    #endregion

    internal class MoveState : EditState
    {
        #region Declarations

        private readonly EditGraph graph;
        private readonly CellState state;
        private readonly IStateSet states;

        #endregion

        #region Constructors

        public MoveState(IStateSet states, EditGraph graph, CellState state)
        {
            this.states = states;
            this.graph = graph;
            this.state = state;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Picks at once only while the pointer is over the view, so coming back after OnEscape
        /// does not pick at a stale position.
        /// </summary>
        public override void Enter()
        {
            if (this.state.PointerActive)
            {
                this.PickTarget();
            }
        }

        public override void Resume() { }

        /// <summary>
        /// Item clicks go to the target kept from the last successful pick.
        /// </summary>
        public override void OnObjectRemoved(ObjectId id)
        {
            this.state.CurrentTarget.OnActivated(id);
        }

        public override void OnDrag(Point2D position, Point2D screenPosition)
        {
            this.state.PointerActive = true;

            this.state.WorldPosition = position;
            this.state.ScreenPosition = screenPosition;

            this.PickTarget();
        }

        #endregion

        #region Private Methods

        private void PickTarget()
        {
            Tuple<IGridNode, ICellBehavior> hit = this.graph.PickAt(this.state.SelectedIds, this.state.SnapEnabled, this.state.WorldPosition);

            if (hit == null)
            {
                return;
            }

            if (hit.Item2.EditModes.Count <= 0)
            {
                return;
            }

            this.state.CurrentNode = hit.Item1;
            this.state.CurrentTarget = hit.Item2;

            this.RaiseFinished(this.states.SelectState);
        }

        #endregion
    }
}
