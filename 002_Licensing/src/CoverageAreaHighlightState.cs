/*
 * Shows the highlight for one coverage area. On Enter it picks the first panel whose tag equals
 * the highlighted value, creates an area visual and an outline visual for it, adds both to the
 * visual collection and sets the two flags. A change of selected venue item returns to the idle
 * state, and a receiver insert request moves to the insert-receiver state. Both exits go through
 * LeaveState. The next states are read from the panel settings object.
 */
using System.Linq;
using s4dtd;
namespace Licensing
{
     internal class CoverageAreaHighlightState : VenueState
     {
          private readonly IPanelSettings states;
          private readonly IRouteFactory routeFactory;
          private readonly IRouteProvider2 routeProvider;
          private readonly IObservableSeries<IPanelModel> panels;
          private readonly IValueHolder3 highlighted;
          private readonly IVisualCollection visuals;
          private readonly IVisibilityFlag visibilityFlag;
          private readonly IEnabledFlag enabledFlag;
          private ISession2 areaVisual;
          private ISession2 outlineVisual;
          public CoverageAreaHighlightState(IPanelSettings states, IRouteFactory routeFactory, IRouteProvider2 routeProvider, IObservableSeries<IPanelModel> panels, IValueHolder3 highlighted, IVisualCollection visuals, IVisibilityFlag visibilityFlag, IEnabledFlag enabledFlag){ this.states = states; this.routeFactory = routeFactory; this.routeProvider = routeProvider; this.panels = panels; this.highlighted = highlighted; this.visuals = visuals; this.visibilityFlag = visibilityFlag; this.enabledFlag = enabledFlag;}
          public override void Enter()
          {
               var matches = panels.Items.Where( IsHighlighted);
               // With no matching panel nothing is created and no flag is set, so both visual
               // fields stay null.
               if( !matches.Any() )
               {
                    return;
               }
               // When several panels share the highlighted tag, only the first in series order is
               // shown.
               var panel = matches.First();
               this.areaVisual = routeFactory.Create( panel);
               this.outlineVisual = routeProvider.Create( panel);
               visuals.AddNodes( new [] { areaVisual, outlineVisual} );
               visibilityFlag.IsEnabled = true;
               enabledFlag.IsVisible = true;
          }
          public override void SelectedVenueItemChanged()
          {
               LeaveState( states.IdleVenueState);
          }
          public override void StartInsertReceiver()
          {
               LeaveState( states.InsertReceiverState);
          }
          /// <summary>
          /// Removes, disposes and clears both visuals before changing state; this expects Enter
          /// to have found a match, otherwise the null visuals throw here.
          /// </summary>
          private void LeaveState( VenueState next)
          {
               visuals.RemoveNodes( new [] { areaVisual.Id, outlineVisual.Id} );
               areaVisual.Dispose();
               outlineVisual.Dispose();
               this.areaVisual = null;
               this.outlineVisual = null;
               RaiseFinished( next);
          }
          private bool IsHighlighted( IPanelModel panel)
          {
               // Compares against the highlighted value as it is at call time, so Enter uses
               // whatever value is held at that moment.
               return panel.Tag == highlighted.Value;
          }
     }
}
