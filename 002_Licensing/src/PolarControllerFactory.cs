/*
 * Creates a PolarController for an item. It passes in the one zone, from the observable zone
 * series, whose Members contain that item, together with the shared view factory, session
 * controller, label and feature factories and highlight holder. The constructor null-checks these
 * dependencies once and reuses them on every call.
 */
using System.Linq;

namespace Licensing
{
    internal class PolarControllerFactory : IDrawingFactory
    {
        private readonly INamedResourceFactory areaPointLabelFactory;
        private readonly s4fgi.PolarViewFactory audienceAreaPropertiesViewFactory;
        private readonly IFeatureFactory coordinateHighlightingFactory;
        private readonly IValueHolder3 highlightedObject;
        private readonly ISessionController zoneOperations;
        /// <summary>
        /// Searched again on every CreateController call, so zones added or changed after
        /// construction are found.
        /// </summary>
        private readonly IObservableSeries<IGroupNode2> zones;

        public PolarControllerFactory(s4fgi.PolarViewFactory audienceAreaPropertiesViewFactory, ISessionController zoneOperations, IObservableSeries<IGroupNode2> zones, INamedResourceFactory areaPointLabelFactory, IFeatureFactory coordinateHighlightingFactory, IValueHolder3 highlightedObject)
        {
            if (audienceAreaPropertiesViewFactory == null)
            {
                throw new System.ArgumentNullException(nameof(audienceAreaPropertiesViewFactory));
            }
            if (zoneOperations == null)
            {
                throw new System.ArgumentNullException(nameof(zoneOperations));
            }
            if (zones == null)
            {
                throw new System.ArgumentNullException(nameof(zones));
            }
            if (areaPointLabelFactory == null)
            {
                throw new System.ArgumentNullException(nameof(areaPointLabelFactory));
            }
            if (coordinateHighlightingFactory == null)
            {
                throw new System.ArgumentNullException(nameof(coordinateHighlightingFactory));
            }
            if (highlightedObject == null)
            {
                throw new System.ArgumentNullException(nameof(highlightedObject));
            }
            this.audienceAreaPropertiesViewFactory = audienceAreaPropertiesViewFactory;
            this.zoneOperations = zoneOperations;
            this.zones = zones;
            this.areaPointLabelFactory = areaPointLabelFactory;
            this.coordinateHighlightingFactory = coordinateHighlightingFactory;
            this.highlightedObject = highlightedObject;
        }

        public IDrawingScope CreateController(IEditableItem area)
        {
            // Single throws InvalidOperationException when no zone, or more than one zone,
            // contains the item. So an item must belong to exactly one zone before its controller
            // can be created.
            return new PolarController(area, zones.Items.Single(delegate(IGroupNode2 zone)
            {
                return zone.Members.Contains(area);
            }), zoneOperations, audienceAreaPropertiesViewFactory, areaPointLabelFactory, coordinateHighlightingFactory, highlightedObject);
        }    
    }
}
