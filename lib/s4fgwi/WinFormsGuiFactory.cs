using System;
using System.Collections.Generic;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms GUI factory: one GUI framework for the program, a new object for every
    /// other view it knows, and dock windows for filter hosts.
    /// </summary>
    public class WinFormsGuiFactory : s4fgi.GuiFactory
    {
        private readonly Dictionary<Type, Func<object>> creators = new Dictionary<Type, Func<object>>();
        private s4fgi.GuiFramework framework;

        public WinFormsGuiFactory()
        {
            creators.Add(typeof(s4fgi.GuiFramework), () => framework ?? (framework = new WinFormsGuiFramework()));
            creators.Add(typeof(s4fgi.IProgressView), () => new ProgressDialog());
            creators.Add(typeof(s4fgi.IToolState), () => new ToolState());
            creators.Add(typeof(s4fgi.SummationView), () => new SummationOptionsView());
            creators.Add(typeof(s4fgi.ISelectedSourceFilterView), () => new FilterHostWindow("Filter", "Filter"));
            creators.Add(typeof(s4fgi.SteeringModel), () => new FirGainView());
            creators.Add(typeof(s4fgi.ChartModel), () => new FirNormalizeView());
            creators.Add(typeof(s4fgi.RulerModel), () => new FirExportSettingsEditor());
            creators.Add(typeof(s4fgi.OverlayView), () => new ReceiverFlagsView());
            creators.Add(typeof(s4fgi.ILinearrayViewFactory), () => new WinFormsLinearrayViewFactory());
            creators.Add(typeof(s4fgi.IElementConfigView), () => new ElementConfigView());
            creators.Add(typeof(s4fgi.MappingCalculationUi), () => new Licensing.EditLayoutBitmapForm("X", "Y", System.Drawing.RectangleF.Empty, Licensing.ActiveRendererProvider.GetRenderer()));
        }

        public override object Resolve(Type type)
        {
            Func<object> create;
            if (!creators.TryGetValue(type, out create))
            {
                throw new ArgumentException("Cannot create GUI object of type " + type + ".");
            }
            return create();
        }

        public override s4fgi.FilterHost CreateFilterHost(string title, string key)
        {
            return new FilterHostWindow(title, key);
        }
    }
}
