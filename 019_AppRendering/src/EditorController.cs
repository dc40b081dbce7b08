/*
 * Builds the three edit states around one shared graph, cell state and view scale, starts in
 * MoveState, and hands each view input to the current state. Keys held down go to the tool set
 * exposed as Context. Resizes update both the scale ScaleState reads and the scale the graph uses
 * for hit tests. Node trees go straight to the graph, and its ObjectChanged is relayed to the
 * current state.
 */
namespace s4dtd
{
    #region Using Directives

    using Agents;
    using S4.Core;
    using s4dtg;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Routes pointer input to whichever edit state is current; the graph, selection state and view
    /// scale are shared by all three states. A view's session hands it the view's input (PointerInfo).
    /// </summary>
    public class VisualCollection : PointerInfo, IVisualCollection
    {
        #region Declarations

        private readonly StateMachine<EditState> stateMachine;
        private readonly EditGraph graph;
        private readonly SelectionSet tools;
        private readonly CellState state;
        private readonly ScaleFactors viewScale;
        private readonly ObjectId rootId;

        #endregion

        #region Constructors

        /// <summary>
        /// The states are stored in LinkParameters so each one can hand over to another; MoveState
        /// is the starting state.
        /// </summary>
        public VisualCollection()
        {
            this.graph = new EditGraph();
            this.tools = new SelectionSet();
            this.state = new CellState();
            this.viewScale = new ScaleFactors();
            this.rootId = new ObjectId();

            LinkParameters links = new LinkParameters();

            links.MoveState = new MoveState(links, this.graph, this.state);
            links.SelectState = new SelectState(links, this.graph, this.state);
            links.ScaleState = new ScaleState(links, this.graph, this.state, this.viewScale);

            this.stateMachine = new StateMachine<EditState>(links.MoveState);

            // Relays node removals from the graph to the current state, so SelectState and
            // ScaleState can react when their node disappears.
            this.graph.ObjectChanged += this.OnObjectChanged;
        }

        #endregion

        #region Private Methods

        private void OnObjectChanged(ObjectId id)
        {
            this.stateMachine.CurrentState.OnObjectChanged(id);
        }

        #endregion

        #region Public Methods

        public void OnPressed(EventClickMouseButton input)
        {
            this.stateMachine.CurrentState.OnPointerDown(input);
        }

        public void OnReleased(EventClickMouseButton input)
        {
            this.stateMachine.CurrentState.OnPointerUp(input);
        }

        /// <summary>
        /// Wheel input arrives as OnPointerClick, which only SelectState answers.
        /// </summary>
        public void OnWheel(EventClickMouseButton input)
        {
            this.stateMachine.CurrentState.OnPointerClick(input);
        }

        /// <summary>
        /// A double click is delivered as OnCancel, which SelectState turns into releases of its
        /// LeftUp handles.
        /// </summary>
        public void OnDoubleClicked()
        {
            this.stateMachine.CurrentState.OnCancel();
        }

        public void OnMoved(Point2D position, Point2D screenPosition)
        {
            this.stateMachine.CurrentState.OnDrag(position, screenPosition);
        }

        /// <summary>
        /// The pointer leaving the view maps to OnEscape; the states that handle it clear
        /// PointerActive.
        /// </summary>
        public void OnLeft()
        {
            this.stateMachine.CurrentState.OnEscape();
        }

        public void OnKeyDown(KeyCode tool)
        {
            this.tools.Add(tool);
        }

        public void OnKeyUp(KeyCode tool)
        {
            this.tools.Remove(tool);
        }

        /// <summary>
        /// An item click is delivered as OnObjectRemoved; MoveState and SelectState pass it to the
        /// current target's OnActivated.
        /// </summary>
        public void OnItemClicked(ObjectId id)
        {
            this.stateMachine.CurrentState.OnObjectRemoved(id);
        }

        public Boolean TryGetMenu(out ChangeLogBase selection)
        {
            return this.stateMachine.CurrentState.TryGetSelection(out selection);
        }

        /// <summary>
        /// viewScale is read by ScaleState when a drag starts; the graph uses the same factors for
        /// hit tests.
        /// </summary>
        public void OnResized(Double scaleX, Double scaleY)
        {
            this.viewScale.ScaleX = scaleX;
            this.viewScale.ScaleY = scaleY;

            this.graph.SetScale(scaleX, scaleY);
        }

        /// <summary>
        /// These indices are the depths PickAt matches against node Level. Adding one already
        /// present does nothing.
        /// </summary>
        public void SelectIndex(Int32 id)
        {
            if (!this.state.SelectedIds.Contains(id))
            {
                this.state.SelectedIds.Add(id);
            }
        }

        public void DeselectIndex(Int32 id)
        {
            if (this.state.SelectedIds.Contains(id))
            {
                this.state.SelectedIds.Remove(id);
            }
        }

        public void AddNodes(IEnumerable<IGridNode> nodes)
        {
            foreach (IGridNode node in nodes)
            {
                this.graph.AddTree(node);
            }
        }

        public void RemoveNodes(IEnumerable<ObjectId> ids)
        {
            foreach (ObjectId id in ids)
            {
                this.graph.RemoveTree(id);
            }
        }
        #endregion

        #region Public Properties

        ObjectId PointerInfo.Context => this.rootId;
        /// <summary>
        /// Backed by SnapEnabled, which PickAt receives as allDepths.
        /// </summary>
        public Boolean IsEnabled
        {
            get => this.state.SnapEnabled;
            set => this.state.SnapEnabled = value;
        }
        /// <summary>
        /// This is the live set the states pass to PickAt, so changes made through it apply to the
        /// next pick.
        /// </summary>
        public SortedSet<Int32> SelectedIndices => this.state.SelectedIds;
        public IGridContext Context => this.tools;

        #endregion
    }
}
