/*
 * Captures the selection, theme manager and dimension map once, so each call needs only an element
 * and a position to build a new SoundSourceVisual2.
 */
namespace Licensing
{
    using s4dti;

    internal class Box2DCaseVisuFactory : IScopeBuilderAlt
    {
        private readonly IValueHolder3 selectedObject;
        private readonly ThemeManager themeManager;
        private readonly IIntMap dimensions;
        public Box2DCaseVisuFactory(IValueHolder3 selectedObject,
            ThemeManager themeManager,
            IIntMap dimensions)
        {
            this.selectedObject = selectedObject;
            this.themeManager = themeManager;
            this.dimensions = dimensions;
        }
        public IBackground CreateBox2DCase(IFrameSource element,
            IPositionable position)
        {
            // A new visual is built on every call; nothing is cached or shared between elements.
            return new SoundSourceVisual2(element,
                position,
                this.dimensions,
                this.selectedObject,
                this.themeManager);
        }
    }
}
