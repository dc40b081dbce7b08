/*
 * Keeps a titled filter host showing the properties view for whatever is currently selected. On
 * construction and on every selection change, it asks the selector for a key/value adapter for the
 * selected value. On a match, the adapter's Value becomes the host's content and its Key the
 * title. Otherwise a view from the null view factory is shown under the default title. Held
 * returns the host's view.
 */
using s4fgi;
using Geometry;
using BRASATRA.Focus;

namespace Licensing {
    internal class SecondaryPropertiesController : IValueHolder2 {
        private readonly IValueHolder3 selection;
        private readonly INullViewFactory nullViewFactory;
        private readonly IQueryWriter selector;
        private readonly FilterHost host;

        public SecondaryPropertiesController(IValueHolder3 selection, GuiFactory guiFactory, INullViewFactory nullViewFactory, IQueryWriter selector) {
            ArgumentGuard.ThrowIfNullNamed(selection,"singleSelection");
            ArgumentGuard.ThrowIfNullNamed(guiFactory,"guiFactory");
            ArgumentGuard.ThrowIfNullNamed(nullViewFactory,"nullSecondaryPropertiesViewFactory");
            ArgumentGuard.ThrowIfNullNamed(selector,"secondaryPropertiesControllerSelector");
            this.selector = selector;
            this.nullViewFactory = nullViewFactory;
            this.selection = selection;
            this.host = guiFactory.CreateFilterHost(Strings.SecondaryPropertiesTitle,"SecondaryProperties");
            // The first fill runs before the handler is attached, so the host already has content
            // when Held is first read.
            this.UpdateContent();
            this.selection.ValueChanged += this.UpdateContent;
        }

        public object Held {
            get {
                return this.host.GetView();
            }
        }

        /// <summary>
        /// The selected argument is ignored; the value is always read again from selection.Value.
        /// </summary>
        private void UpdateContent(object selected = null) {
            var adapter = this.selector.GetAdapterFor(this.selection.Value);
            if (adapter.HasValue) {
                this.host.SetContent(adapter.Value.Value);
                this.host.SetTitle(adapter.Value.Key);
            } else {
                this.ShowEmpty();
            }
        }

        private void ShowEmpty() {
            this.host.SetContent(this.nullViewFactory.CreateView().GetControl());
            this.host.SetTitle(Strings.SecondaryPropertiesTitle);
        }
    }
}
