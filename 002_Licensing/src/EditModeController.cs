/*
 * Routes tool-state and selection events to whichever venue state is current in a state machine.
 * The constructor builds one shared group manager, toggle and VenueStateSet, and creates the five
 * states with them. It starts the machine in the idle state and subscribes to the insert-mode and
 * selection events. Each handler reads the current state at the moment the event fires and
 * forwards a call to it. Mode and GetItems delegate to the resource provider and the tool state.
 */
using System.Collections.Generic;

namespace Licensing
{
    class EditModeController : IRouteProvider, IObjectSource
    {
        private readonly IResourceProvider resources;
        private readonly s4fgi.IToolState toolState;
        private readonly Agents.StateMachine<VenueState> currentState;
        public EditModeController(IResourceProvider resources, IObservableSeries<IExecutableNode> nodes, IObservableSeries<IPanelModel> panels, IObservableSeries<IGroupNode2> groups, IPathFactory pathFactory, IRouteFactory routeFactory, IRouteProvider2 routeProvider, IRowMapper rowMapper, IValueHolder3 selection, IStateHolder stateHolder, Canvas2D.IGridNode gridNode, s4fgi.IToolState toolState, IHandleProvider handleProvider, IModelSource modelSource, s4dtg.IGridVisualizerFactory visualizerFactory, IEventSource2 eventSource, ISegmentFinder segmentFinder)
        {
            this.resources = resources;
            this.toolState = toolState;
            this.toolState.ReceiverInsertModeChanged += OnReceiverInsertToggled;
            this.toolState.AudienceAreaInsertModeChanged += OnAudienceAreaInsertToggled;

            // The group manager, toggle and resource source are shared by several states, so all
            // of them work on the same instances.
            var groupManager = new CoverageGroupManager(resources.Source(), nodes, pathFactory);
            var toggle = new ToggleableItem(gridNode, resources.Source());
            // Each state receives this set, so it can reach the other states through it.
            var states = new VenueStateSet();

            states.IdleVenueState = new IdleVenueState(stateHolder, groupManager, states, toggle, toolState);
            states.InsertReceiverState = new CoverageAreaEditState(modelSource, handleProvider, visualizerFactory, eventSource, resources.Source(), toolState, states, groupManager, toggle);
            states.ConfirmState = new CoverageAreaHighlightState(states, routeFactory, routeProvider, panels, selection, resources.Source(), toggle, groupManager);
            states.SelectVenueState = new SelectVenueState(states, toolState, rowMapper, groups, resources.Source(), selection);
            states.AudienceInsertState = new InsertItemState(states, toggle, groupManager, toolState, segmentFinder, groups, resources.Source());
            // The machine starts in the idle state; the events below always go to CurrentState at
            // call time.
            currentState = new Agents.StateMachine<VenueState>((VenueState)states.IdleVenueState);

            selection.ValueChanged += OnSelectionChanged;
        }
        public s4dtg.PointerInfo Mode()
        {
            return resources.AsState();
        }
        public IEnumerable<object> GetItems()
        {
            return toolState.GetSelectedItems();
        }
        private void OnReceiverInsertToggled()
        {
            // The flag is read after the change, so true means insertion was switched on and false
            // means it was switched off.
            if (toolState.IsInsertingReceiver)
            {
                currentState.CurrentState.StartInsertReceiver();
                return;
            }

            currentState.CurrentState.EndInsertReceiver();
        }
        private void OnAudienceAreaInsertToggled()
        {
            if (toolState.IsInsertingAudienceArea)
            {
                currentState.CurrentState.StartInsertAudienceArea();
                return;
            }

            currentState.CurrentState.EndInsertAudienceArea();
        }
        private void OnSelectionChanged(object value)
        {
            // The new value is ignored; the current state is only told that the selection changed.
            currentState.CurrentState.SelectedVenueItemChanged();
        }
    }
}
