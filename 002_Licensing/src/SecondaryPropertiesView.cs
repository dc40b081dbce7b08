/*
 * Wraps a secondary-properties controller's view for the GUI framework and exposes it with the
 * controller title as key.
 */
using BRASATRA.Plugin.SecondaryProperties;

namespace Licensing
{
    internal class SecondaryPropertiesView : IKeyValue
    {
        private ISecondaryPropertiesController controller;
        private readonly object view;

        public SecondaryPropertiesView(ISecondaryPropertiesController controller, s4fgi.GuiFramework guiFramework)
        {
            this.controller = controller;
            s4ut.ArgumentGuard.ThrowIfNullNamed(controller, "plugin");
            s4ut.ArgumentGuard.ThrowIfNullNamed(guiFramework, "guiFramework");
            // Windows Forms is preferred when that flag is set, even if WPF is supported too;
            // otherwise the WPF view is used.
            if (controller.SupportedFrameworks.HasFlag(UiFramework.Windows))
            {
                view = guiFramework.WrapView(controller.GetFormsView());
            }
            else
            {
                view = guiFramework.WrapView(controller.GetWpfView());
            }
        }

        public object Value => view;

        public string Key => controller.Title;
    }
}
