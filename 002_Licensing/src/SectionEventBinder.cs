/*
 * Forwards the element source's zoom-in, zoom-out and reset requests to the panel controller, and
 * passes the source's item list through unchanged.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using s4fgi;

    internal class SectionEventBinder : IObjectSource
    {
        private readonly ElementSource elementSource;
        private readonly IPanelController panelController;
        public SectionEventBinder(ElementSource elementSource,
            IPanelController panelController)
        {
            this.elementSource = elementSource;
            this.panelController = panelController;
            // Each request calls the controller's method directly, with no logic in between.
            this.elementSource.ZoomInRequested += this.panelController.ZoomIn;
            this.elementSource.ZoomOutRequested += this.panelController.ZoomOut;
            this.elementSource.ResetZoomRequested += this.panelController.Reset;
        }
        public IEnumerable<object> GetItems()
        {
            return this.elementSource.GetItems();
        }
    }
}
