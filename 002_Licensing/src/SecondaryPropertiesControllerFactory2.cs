/*
 * Exported factory that keeps the GUI factory, null view factory and selector, and builds one
 * SecondaryPropertiesController per selection passed to Create. It does no null checks of its own,
 * so a null dependency surfaces only when Create runs the controller's guards.
 */
using s4fgi;
using System.ComponentModel.Composition;

namespace Licensing {
    [Export] class SecondaryPropertiesControllerFactory2 : IValueProvider {
        private readonly GuiFactory guiFactory;
        private readonly INullViewFactory nullViewFactory;
        private readonly IQueryWriter selector;

        public SecondaryPropertiesControllerFactory2(GuiFactory guiFactory, INullViewFactory nullViewFactory, IQueryWriter selector) {
            this.selector = selector;
            this.nullViewFactory = nullViewFactory;
            this.guiFactory = guiFactory;
        }

        public IValueHolder2 Create(IValueHolder3 selection) {
            return new SecondaryPropertiesController(selection,this.guiFactory,this.nullViewFactory,this.selector);
        }
    }
}
