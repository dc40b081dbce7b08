/*
 * Runs the venue state for editing a coverage area. On Enter it disables the toggleable item,
 * builds a chart element for the current model and makes it the visualizer's node. It then creates
 * a select segment for the same model, wraps it in a tree node and adds that to the visuals, and
 * hides the coverage groups. The segment's Committed event, a change of selected venue item or an
 * end-insert request each lead to the idle state. Starting an audience-area insert leads to the
 * audience insert state. Every exit goes through LeaveState, which removes the element and node
 * that Enter stored.
 */
using System.Collections.Generic;
using System.Linq;
using s4dtd;
using s4dtg;
using BRASATRA.Focus.GUI.Interfaces;
namespace Licensing
{
     internal class CoverageAreaEditState : VenueState
     {
          private readonly IModelSource modelSource;
          private readonly IHandleProvider handleProvider;
          private readonly IGridVisualizerFactory visualizerFactory;
          private readonly IEventSource2 eventSource;
          private readonly IVisualCollection visuals;
          private readonly s4fgi.IToolState toolState;
          private readonly VenueStateSet states;
          private readonly CoverageGroupManager coverageGroups;
          private readonly ToggleableItem toggleable;
          private ISelectSegment segment;
          private IChartElement element;
          private IGridNode node;
          public CoverageAreaEditState( IModelSource modelSource, IHandleProvider handleProvider, IGridVisualizerFactory visualizerFactory, IEventSource2 eventSource, IVisualCollection visuals, s4fgi.IToolState toolState, VenueStateSet states, CoverageGroupManager coverageGroups, ToggleableItem toggleable ){ this.modelSource = modelSource; this.handleProvider = handleProvider; this.visualizerFactory = visualizerFactory; this.eventSource = eventSource; this.visuals = visuals; this.toolState = toolState; this.states = states; this.coverageGroups = coverageGroups; this.toggleable = toggleable;}
          public override void Enter()
          {
               toggleable.IsEnabled = false;
               List< IChartElement> elements = new System.Collections.Generic.List<IChartElement>();
               IEditable model = modelSource.GetModel();
               // Kept in a field so LeaveState can remove it by id later.
               element = handleProvider.CreateItem( model);
               elements.Add( element);
               visualizerFactory.ReplaceNodes( elements);
               System.Collections.Generic.List<IGridNode> nodes = new System.Collections.Generic.List<IGridNode>();
               segment = eventSource.CreateMode( model, visuals.Context);
               this.node = new TreeNode2( 0, segment);
               // Committing the segment ends editing the same way a selection change does, through
               // FinishEditing.
               segment.Committed += this.FinishEditing;
               nodes.Add(  node);
               visuals.AddNodes( nodes);
               coverageGroups.IsVisible = false;
          }
          private void FinishEditing()
          {
               // Clears the insert flag before leaving, so the tool state no longer reports a
               // receiver insert once the idle state takes over.
               toolState.IsInsertingReceiver = false;
               EndInsertReceiver();
          }
          public override void EndInsertReceiver()
          {
               LeaveState( states.IdleVenueState);
          }
          public override void SelectedVenueItemChanged()
          {
               FinishEditing();
          }
          public override void StartInsertAudienceArea()
          {
               // Also clears the insert flag, but hands over to the audience insert state instead
               // of idle.
               toolState.IsInsertingReceiver = false;
               LeaveState( states.AudienceInsertState);
          }
          private void LeaveState( VenueState next)
          {
               // Element and node are removed by id; both are only set by Enter, so
               // leaving before Enter would fail.
               visualizerFactory.ReplaceSelection( Enumerable.Repeat(element.Id,1));
               visuals.RemoveNodes( Enumerable.Repeat(node.Id,1));
               RaiseFinished( next);
          }
     }
}
