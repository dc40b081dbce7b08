/*
 * Keeps the view factory, session controller, label and feature factories and highlighted-object
 * holder. Each one is null-checked once here and passed unchanged to every DefaultController this
 * factory builds. Each CreateController call makes a new controller, which then creates its own
 * view, label resource and feature object for the given item. Because the highlight holder is one
 * shared instance, every controller made here reacts to the same highlighted value.
 */
namespace Licensing
{
    internal class DefaultControllerFactory : IDrawingFactory
    {
        private readonly IFeatureFactory coordinateHighlightingFactory;
        private readonly IValueHolder3 highlightedObject;
        private readonly INamedResourceFactory labelsFactory;
        private readonly s4fgi.DefaultViewFactory viewFactory;
        private readonly ISessionController zoneOperations;

        public DefaultControllerFactory(s4fgi.DefaultViewFactory viewFactory, ISessionController zoneOperations, INamedResourceFactory labelsFactory, IFeatureFactory coordinateHighlightingFactory, IValueHolder3 highlightedObject)
        {
            if (viewFactory == null)
            {
                throw new System.ArgumentNullException(nameof(viewFactory));
            }
            if (zoneOperations == null)
            {
                throw new System.ArgumentNullException(nameof(zoneOperations));
            }
            if (highlightedObject == null)
            {
                throw new System.ArgumentNullException(nameof(highlightedObject));
            }
            if (labelsFactory == null)
            {
                throw new System.ArgumentNullException(nameof(labelsFactory));
            }
            if (coordinateHighlightingFactory == null)
            {
                throw new System.ArgumentNullException(nameof(coordinateHighlightingFactory));
            }
            this.viewFactory = viewFactory;
            this.zoneOperations = zoneOperations;
            this.highlightedObject = highlightedObject;
            this.labelsFactory = labelsFactory;
            this.coordinateHighlightingFactory = coordinateHighlightingFactory;
        }

        /// <summary>
        /// The item itself is not checked here; a null item reaches DefaultController's
        /// constructor, which throws ArgumentNullException.
        /// </summary>
        public IDrawingScope CreateController(IEditableItem area)
        {
            return new DefaultController(area, zoneOperations, viewFactory, labelsFactory, coordinateHighlightingFactory, 
                highlightedObject);
        }   
    }
}
