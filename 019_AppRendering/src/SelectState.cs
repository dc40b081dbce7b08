/*
 * State while the pointer rests over a target that has edit modes. It sends hover enter, move and
 * leave to the first Hover handle. A press on a drag handle switches to ScaleState. Wheel steps,
 * releases and double clicks are forwarded to the handles bound to them. Every pointer move
 * re-picks: losing the target returns to MoveState, and reaching a different target hands over to
 * SelectState again after the old hover is left.
 */
namespace s4dtd
{
    #region Using Directives

    using Geometry;
    using S4.Core;
    using s4dtg;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    internal class SelectState : EditState
    {
        #region Declarations

        private readonly IStateSet states;
        private readonly EditGraph graph;
        private readonly CellState state;

        /// <summary>
        /// Null when the current target has no Hover handle; every hover call is skipped then.
        /// </summary>
        private ActionButton activeHandle;
        /// <summary>
        /// The target that received OnEntered, kept so OnLeft reaches it even after OnDrag has put
        /// a new target into CellState.
        /// </summary>
        private ICellBehavior activeTarget;

        #endregion

        #region Constructors

        public SelectState(IStateSet states, EditGraph graph, CellState state)
        {
            this.states = states;
            this.graph = graph;
            this.state = state;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Read from the current target on each use, so it follows CurrentTarget as that changes.
        /// </summary>
        private IEnumerable<ActionButton> Handles => this.state.CurrentTarget.EditModes;

        #endregion

        #region Public Methods

        public override void Enter()
        {
            // Only the first Hover handle gets drag feedback; without one, activeTarget keeps its
            // previous value and is not used.
            this.activeHandle = this.Handles.FirstOrDefault(handle => handle.Kind == ActionKind.Hover);

            if (this.activeHandle == null)
            {
                return;
            }

            this.activeTarget = this.state.CurrentTarget;
            this.activeTarget.OnEntered(this.activeHandle.Id, this.ToLocal(this.state.WorldPosition));
        }

        public override void Resume() { }

        /// <summary>
        /// Leaves directly through RaiseFinished, so no OnLeft is sent for a node that has gone
        /// away.
        /// </summary>
        public override void OnObjectChanged(ObjectId id)
        {
            if (this.state.CurrentNode.Id == id)
            {
                this.RaiseFinished(this.states.MoveState);
            }
        }

        /// <summary>
        /// A button that also has a click or press handle never starts a drag. Example: a target
        /// with LeftClick and LeftDrag handles ignores a left press here, while one with only a
        /// MiddleHandle switches to ScaleState on a middle press. Buttons other than left, middle
        /// and right throw.
        /// </summary>
        public override void OnPointerDown(EventClickMouseButton input)
        {
            if (this.HasPressedAction(input))
            {
                return;
            }

            ActionButton handle = this.FindHandleAction(input);

            if (handle == null)
            {
                return;
            }

            // ScaleState.Enter reads the handle, so it is set before leaving.
            this.states.ScaleState.SetHandle(handle);

            this.LeaveTo(this.states.ScaleState);
        }

        /// <summary>
        /// Wheel up presses every WheelUp handle and wheel down every WheelDown handle, at the
        /// current world position mapped to local coordinates.
        /// </summary>
        public override void OnPointerClick(EventClickMouseButton input)
        {
            DefaultingDictionary<EventClickMouseButton, Action> map = new DefaultingDictionary<EventClickMouseButton, Action>();

            map.AddEntry(EventClickMouseButton.WheelUp, this.AttachExtra1);
            map.AddEntry(EventClickMouseButton.WheelDown, AttachExtra2);

            // Buttons other than the wheel's are ignored here, unlike releases, which
            // throw on unknown buttons.
            map.WithDefault(Discard.Ignore)[input].Invoke();
        }

        /// <summary>
        /// A release presses the handles of the matching click kind: left goes to LeftClick, middle
        /// to MiddleDown and right to RightClick.
        /// </summary>
        public override void OnPointerUp(EventClickMouseButton input)
        {
            DefaultingDictionary<EventClickMouseButton, Action> map = new DefaultingDictionary<EventClickMouseButton, Action>();

            map.AddEntry(EventClickMouseButton.Left, AttachLeft);
            map.AddEntry(EventClickMouseButton.Middle, AttachMiddle);
            map.AddEntry(EventClickMouseButton.Right, AttachRight);

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();
        }

        /// <summary>
        /// A double click releases every LeftUp handle at the current position.
        /// </summary>
        public override void OnCancel()
        {
            foreach (ActionButton handle in this.Handles.Where(item => item.Kind == ActionKind.LeftUp))
            {
                this.state.CurrentTarget.OnReleased(handle.Id, this.ToLocal(this.state.WorldPosition));
            }
        }

        public override void OnDrag(Point2D position, Point2D screenPosition)
        {
            this.state.WorldPosition = position;
            this.state.ScreenPosition = screenPosition;

            // Re-picks on every move with the same depth filter that MoveState uses.
            Tuple<IGridNode, ICellBehavior> hit = this.graph.PickAt(this.state.SelectedIds, this.state.SnapEnabled, this.state.WorldPosition);

            if (hit == null)
            {
                this.LeaveTo(this.states.MoveState);

                return;
            }

            // Compared by reference, so another node and another target on the same node both
            // count as a change.
            if (hit.Item1 != this.state.CurrentNode || hit.Item2 != this.state.CurrentTarget)
            {
                this.state.CurrentNode = hit.Item1;
                this.state.CurrentTarget = hit.Item2;

                this.LeaveTo(this.states.SelectState);

                return;
            }

            // The same target is still under the pointer, so only hover movement is reported, at
            // the new position.
            if (this.activeHandle != null)
            {
                this.activeTarget.OnMoved(this.activeHandle.Id, this.ToLocal(position));
            }
        }

        public override void OnEscape()
        {
            // Clearing PointerActive keeps MoveState from picking on entry.
            this.state.PointerActive = false;

            this.LeaveTo(this.states.MoveState);
        }

        public override Boolean TryGetSelection(out ChangeLogBase selection)
        {
            // A selection exists only while the target offers a RightButtonMenu handle.
            if (this.Handles.Any(handle => handle.Kind == ActionKind.RightButtonMenu))
            {
                selection = this.state.CurrentTarget.Session;

                return true;
            }

            selection = null;

            return false;
        }

        /// <summary>
        /// Item clicks go to the current target as activation of that id.
        /// </summary>
        public override void OnObjectRemoved(ObjectId id)
        {
            this.state.CurrentTarget.OnActivated(id);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sends OnLeft to the hovered target before finishing, so each OnEntered is paired with an
        /// OnLeft on these exits.
        /// </summary>
        private void LeaveTo(EditState next)
        {
            if (this.activeHandle != null)
            {
                this.activeTarget.OnLeft(this.activeHandle.Id, this.ToLocal(this.state.WorldPosition));
            }

            this.RaiseFinished(next);
        }

        /// <summary>
        /// Left checks both LeftUp and LeftClick, Right only RightClick, Middle both MiddleDown and RightButtonMenu.
        /// </summary>
        private Boolean HasPressedAction(EventClickMouseButton input)
        {
            HashSet<ActionKind> pressed = new HashSet<ActionKind>();

            DefaultingDictionary<EventClickMouseButton, Action> map = new DefaultingDictionary<EventClickMouseButton, Action>();

            map.AddEntry(EventClickMouseButton.Left, () => AddActions(pressed, ActionKind.LeftUp, ActionKind.LeftClick));
            map.AddEntry(EventClickMouseButton.Right, () => AddActions(pressed, ActionKind.RightClick));
            map.AddEntry(EventClickMouseButton.Middle, () => AddActions(pressed, ActionKind.MiddleDown, ActionKind.RightButtonMenu));

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();

            // Example: a left press with a LeftUp handle present returns true; a right press with
            // only a RightHandle returns false.
            return this.Handles.Any(handle => pressed.Contains(handle.Kind));
        }

        private static void AddActions(ISet<ActionKind> target, params ActionKind[] actions)
        {
            foreach (ActionKind action in actions)
            {
                target.Add(action);
            }
        }

        /// <summary>
        /// Returns the first handle bound to the pressed button's drag action, or null.
        /// </summary>
        private ActionButton FindHandleAction(EventClickMouseButton input)
        {
            HashSet<ActionKind> pressed = new HashSet<ActionKind>();

            DefaultingDictionary<EventClickMouseButton, Action> map = new DefaultingDictionary<EventClickMouseButton, Action>();

            map.AddEntry(EventClickMouseButton.Left, () => AddActions(pressed, ActionKind.LeftDrag));
            map.AddEntry(EventClickMouseButton.Right, () => AddActions(pressed, ActionKind.RightHandle));
            map.AddEntry(EventClickMouseButton.Middle, () => AddActions(pressed, ActionKind.MiddleHandle));

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();

            // When several handles bind the same button, the first in EditModes order wins.
            return this.Handles.FirstOrDefault(handle => pressed.Contains(handle.Kind));
        }

        /// <summary>
        /// Presses every handle of that kind in EditModes order; if there are none, nothing is
        /// called.
        /// </summary>
        private void AttachAll(ActionKind action)
        {
            foreach (ActionButton handle in this.Handles.Where(item => item.Kind == action))
            {
                this.Attach(handle.Id);
            }
        }

        private void Attach(ObjectId id)
        {
            this.state.CurrentTarget.OnPressed(id, this.ToLocal(this.state.WorldPosition));
        }

        /// <summary>
        /// Maps the point through the current node's zone in the graph.
        /// </summary>
        private Point2D ToLocal(Point2D point)
        {
            return this.graph.ToLocal(this.state.CurrentNode.Id, point);
        }

        private void AttachExtra1()
        {
            this.AttachAll(ActionKind.WheelUp);
        }

        private void AttachExtra2()
        {
            this.AttachAll(ActionKind.WheelDown);
        }

        private void AttachLeft()
        {
            this.AttachAll(ActionKind.LeftClick);
        }

        private void AttachMiddle()
        {
            this.AttachAll(ActionKind.MiddleDown);
        }

        private void AttachRight()
        {
            this.AttachAll(ActionKind.RightClick);
        }

        #endregion
    }
}
