namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using Model;
    using global::Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Mode for a hovered target: presses start scaling, releases and clicks attach handles, and
    /// moving off the target leaves.
    /// </summary>
    internal class SelectState : EditState
    {
        #region Declarations

        private readonly IStateSet states;
        private readonly EditGraph graph;
        private readonly CellState state;

        private Annotation activeHandle;
        private IEditTarget activeTarget;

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

        private IEnumerable<Annotation> Handles => this.state.CurrentTarget.Handles;

        #endregion

        #region Public Methods

        public override void Enter()
        {
            // Only the first Click handle gets drag feedback; without one, activeTarget keeps its
            // previous value and is not used.
            this.activeHandle = this.Handles.FirstOrDefault(handle => handle.Action == ButtonAction.Click);

            if (this.activeHandle == null)
            {
                return;
            }

            this.activeTarget = this.state.CurrentTarget;
            this.activeTarget.BeginHandleDrag(this.activeHandle.Id, this.ToLocal(this.state.WorldPosition));
        }

        public override void Exit() { }

        public override void OnObjectChanged(Handle id)
        {
            if (this.state.CurrentNode.Id == id)
            {
                this.ChangeState(this.states.MoveState);
            }
        }

        public override void OnPointerDown(InputAction input)
        {
            // A press that a Down or Up handle consumes does not start a scale.
            if (this.HasPressedAction(input))
            {
                return;
            }

            Annotation handle = this.FindHandleAction(input);

            if (handle == null)
            {
                return;
            }

            this.states.ScaleState.SetHandle(handle);

            this.LeaveTo(this.states.ScaleState);
        }

        public override void OnPointerClick(InputAction input)
        {
            ActionMap<InputAction, Action> map = new ActionMap<InputAction, Action>();

            map.Add(InputAction.Extra1, this.AttachExtra1);
            map.Add(InputAction.Extra2, AttachExtra2);

            // Extra buttons other than Extra1 and Extra2 are ignored here, unlike releases, which
            // throw on unknown buttons.
            map.WithDefault(ActionKeys.Ignore)[input].Invoke();
        }

        public override void OnPointerUp(InputAction input)
        {
            ActionMap<InputAction, Action> map = new ActionMap<InputAction, Action>();

            map.Add(InputAction.Left, AttachLeft);
            map.Add(InputAction.Middle, AttachMiddle);
            map.Add(InputAction.Right, AttachRight);

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();
        }

        public override void OnCancel()
        {
            foreach (Annotation handle in this.Handles.Where(item => item.Action == ButtonAction.LeftUp))
            {
                this.state.CurrentTarget.Hover(handle.Id, this.ToLocal(this.state.WorldPosition));
            }
        }

        public override void OnDrag(Vector position, Vector screenPosition)
        {
            this.state.WorldPosition = position;
            this.state.ScreenPosition = screenPosition;

            // Picks again on every drag so the selection follows the topmost target under the
            // pointer.
            Tuple<IEditNode, IEditTarget> hit = this.graph.PickAt(this.state.SelectedIds, this.state.SnapEnabled, this.state.WorldPosition);

            if (hit == null)
            {
                this.LeaveTo(this.states.MoveState);

                return;
            }

            if (hit.Item1 != this.state.CurrentNode || hit.Item2 != this.state.CurrentTarget)
            {
                this.state.CurrentNode = hit.Item1;
                this.state.CurrentTarget = hit.Item2;

                // Reentering SelectState clears the old handle and sets up the new target's Click
                // handle.
                this.LeaveTo(this.states.SelectState);

                return;
            }

            if (this.activeHandle != null)
            {
                this.activeTarget.EndHandleDrag(this.activeHandle.Id, this.ToLocal(position));
            }
        }

        public override void OnEscape()
        {
            this.state.PointerActive = false;

            this.LeaveTo(this.states.MoveState);
        }

        public override Boolean TryGetSelection(out SelectionInfo selection)
        {
            // A selection exists only while the target offers a MiddleUp handle.
            if (this.Handles.Any(handle => handle.Action == ButtonAction.MiddleUp))
            {
                selection = this.state.CurrentTarget.CurrentSelection;

                return true;
            }

            selection = null;

            return false;
        }

        public override void OnObjectRemoved(Handle id)
        {
            this.state.CurrentTarget.RemoveFrom(id);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clears the active handle before switching so the target does not keep drag feedback
        /// after leaving.
        /// </summary>
        private void LeaveTo(EditState next)
        {
            if (this.activeHandle != null)
            {
                this.activeTarget.ClearHandle(this.activeHandle.Id, this.ToLocal(this.state.WorldPosition));
            }

            this.ChangeState(next);
        }

        /// <summary>
        /// Left checks both LeftUp and LeftDown, Right only RightDown, Middle both Middle actions.
        /// </summary>
        private Boolean HasPressedAction(InputAction input)
        {
            HashSet<ButtonAction> pressed = new HashSet<ButtonAction>();

            ActionMap<InputAction, Action> map = new ActionMap<InputAction, Action>();

            map.Add(InputAction.Left, () => AddActions(pressed, ButtonAction.LeftUp, ButtonAction.LeftDown));
            map.Add(InputAction.Right, () => AddActions(pressed, ButtonAction.RightDown));
            map.Add(InputAction.Middle, () => AddActions(pressed, ButtonAction.MiddleDown, ButtonAction.MiddleUp));

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();

            return this.Handles.Any(handle => pressed.Contains(handle.Action));
        }

        private static void AddActions(ISet<ButtonAction> target, params ButtonAction[] actions)
        {
            foreach (ButtonAction action in actions)
            {
                target.Add(action);
            }
        }

        /// <summary>
        /// Returns the first handle bound to the pressed button's Handle action, or null.
        /// </summary>
        private Annotation FindHandleAction(InputAction input)
        {
            HashSet<ButtonAction> pressed = new HashSet<ButtonAction>();

            ActionMap<InputAction, Action> map = new ActionMap<InputAction, Action>();

            map.Add(InputAction.Left, () => AddActions(pressed, ButtonAction.LeftHandle));
            map.Add(InputAction.Right, () => AddActions(pressed, ButtonAction.RightHandle));
            map.Add(InputAction.Middle, () => AddActions(pressed, ButtonAction.MiddleHandle));

            map.WithDefault(() => throw new Exception("Unknown MouseButton."))[input].Invoke();

            return this.Handles.FirstOrDefault(handle => pressed.Contains(handle.Action));
        }

        private void AttachAll(ButtonAction action)
        {
            foreach (Annotation handle in this.Handles.Where(item => item.Action == action))
            {
                this.Attach(handle.Id);
            }
        }

        private void Attach(Handle id)
        {
            this.state.CurrentTarget.Attach(id, this.ToLocal(this.state.WorldPosition));
        }

        private Vector ToLocal(Vector point)
        {
            return this.graph.ToLocal(this.state.CurrentNode.Id, point);
        }

        private void AttachExtra1()
        {
            this.AttachAll(ButtonAction.ExtraDown1);
        }

        private void AttachExtra2()
        {
            this.AttachAll(ButtonAction.ExtraDown2);
        }

        private void AttachLeft()
        {
            this.AttachAll(ButtonAction.LeftDown);
        }

        private void AttachMiddle()
        {
            this.AttachAll(ButtonAction.MiddleDown);
        }

        private void AttachRight()
        {
            this.AttachAll(ButtonAction.RightDown);
        }

        #endregion
    }
}
