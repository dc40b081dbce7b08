/*
 * Exported factory that gives each renderable a new ProgressCalculation, together with the shared
 * GUI factory and the shown-section bounds.
 */
namespace Licensing
{
    using System.ComponentModel.Composition;
    using s4fgi;

    [Export]
    internal class MappingCalculationFactory : IRunHandleFactory
    {
        private readonly GuiFactory guiFactory;
        private readonly IBoundsProvider shownSection;
        public MappingCalculationFactory(GuiFactory guiFactory,
            IBoundsProvider shownSection)
        {
            this.guiFactory = guiFactory;
            this.shownSection = shownSection;
        }
        public IRunHandle CreateMappingCalculation(IRenderable renderable)
        {
            // A new calculation, with its own resolved UI, is built on every call.
            return new ProgressCalculation(this.guiFactory,
                this.shownSection,
                renderable);
        }
    }
}
