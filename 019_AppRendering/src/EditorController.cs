namespace App.Rendering
{
    #region Using Directives

    using Math2;
    using S4.Core.Data.Objects;
    using Model;
    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Routes pointer input to whichever edit state is current; the graph, selection state and view
    /// scale are shared by all three states.
    /// </summary>
    public class EditorController : EditorBase, IEditorController
    {
        #region Declarations

        private readonly StateMachine<EditState> stateMachine;
        private readonly EditGraph graph;
        private readonly SelectionSet tools;
        private readonly CellState state;
        private readonly ScaleFactors viewScale;
        private readonly Handle rootId;

        #endregion

        #region Constructors

        public EditorController()
        {
            this.graph = new EditGraph();
            this.tools = new SelectionSet();
            this.state = new CellState();
            this.viewScale = new ScaleFactors();
            this.rootId = new Handle();

            // The states reference each other through links, so all three are stored there before
            // the machine starts in MoveState.
            LinkParameters links = new LinkParameters();

            links.MoveState = new MoveState(links, this.graph, this.state);
            links.SelectState = new SelectState(links, this.graph, this.state);
            links.ScaleState = new ScaleState(links, this.graph, this.state, this.viewScale);

            this.stateMachine = new StateMachine<EditState>(links.MoveState);

            // Graph changes are forwarded to the current state so an active select or scale can
            // end when its node goes away.
            this.graph.ObjectChanged += this.OnObjectChanged;
        }

        #endregion

        #region Private Methods

        private void OnObjectChanged(Handle id)
        {
            this.stateMachine.Current.OnObjectChanged(id);
        }

        #endregion

        #region Public Methods

        public void SendPointerDown(InputAction input)
        {
            this.stateMachine.Current.OnPointerDown(input);
        }

        public void SendPointerUp(InputAction input)
        {
            this.stateMachine.Current.OnPointerUp(input);
        }

        public void SendPointerClick(InputAction input)
        {
            this.stateMachine.Current.OnPointerClick(input);
        }

        public void SendCancel()
        {
            this.stateMachine.Current.OnCancel();
        }

        public void SendDrag(Vector position, Vector screenPosition)
        {
            this.stateMachine.Current.OnDrag(position, screenPosition);
        }

        public void SendEscape()
        {
            this.stateMachine.Current.OnEscape();
        }

        public void AddTool(ToolInfo tool)
        {
            this.tools.Add(tool);
        }

        public void RemoveTool(ToolInfo tool)
        {
            this.tools.Remove(tool);
        }

        public void SendObjectRemoved(Handle id)
        {
            this.stateMachine.Current.OnObjectRemoved(id);
        }

        public Boolean TryGetSelection(out SelectionInfo selection)
        {
            return this.stateMachine.Current.TryGetSelection(out selection);
        }

        /// <summary>
        /// The view scale object and the graph keep separate copies of the factors, so both must be
        /// set together.
        /// </summary>
        public void SetViewScale(Double scaleX, Double scaleY)
        {
            this.viewScale.ScaleX = scaleX;
            this.viewScale.ScaleY = scaleY;

            this.graph.SetScale(scaleX, scaleY);
        }

        /// <summary>
        /// Adding an existing index is a no-op.
        /// </summary>
        public void SelectIndex(Int32 id)
        {
            if (!this.state.SelectedIds.Contains(id))
            {
                this.state.SelectedIds.Add(id);
            }
        }

        /// <summary>
        /// Removing an absent index is a no-op.
        /// </summary>
        public void DeselectIndex(Int32 id)
        {
            if (this.state.SelectedIds.Contains(id))
            {
                this.state.SelectedIds.Remove(id);
            }
        }

        public void AddNodes(IEnumerable<IEditNode> nodes)
        {
            foreach (IEditNode node in nodes)
            {
                this.graph.AddTree(node);
            }
        }

        /// <summary>
        /// Each Id must be registered, otherwise the graph lookup throws.
        /// </summary>
        public void RemoveNodeIds(IEnumerable<Handle> ids)
        {
            foreach (Handle id in ids)
            {
                this.graph.RemoveTree(id);
            }
        }
        #endregion

        #region Public Properties

        public Handle RootId => this.rootId;
        public Boolean SnapEnabled
        {
            get => this.state.SnapEnabled;
            set => this.state.SnapEnabled = value;
        }
        public SortedSet<Int32> SelectedIds => this.state.SelectedIds;
        public ITool Tools => this.tools;

        #endregion
    }
}
