/*
 * Captures the event source, selection and theme manager once, then builds a new
 * MouseHandleLineVisual for each element, combining them with the position, layer and parent
 * layout passed on each call.
 */
namespace Licensing
{
    using global::Geometry;
    using s4dti;

    internal class BoxVisualFactory : IScopeBuilder
    {
        private readonly IEventSource eventSource;
        private readonly IValueHolder3 selectedObject;
        private readonly ThemeManager themeManager;
        public BoxVisualFactory(IEventSource eventSource,
            IValueHolder3 selectedObject,
            ThemeManager themeManager)
        {
            this.eventSource = eventSource;
            this.selectedObject = selectedObject;
            this.themeManager = themeManager;
        }
        public IBackground CreateAimingLineVisu(IFrameSource element,
            IPositionable position,
            int layer,
            LayoutEngine parentPosition)
        {
            // The layer is passed between the event source and the selection, so this argument
            // order must match the visual's constructor.
            return new MouseHandleLineVisual(element,
                position,
                this.eventSource,
                layer,
                this.selectedObject,
                this.themeManager,
                parentPosition);
        }
    }
}
