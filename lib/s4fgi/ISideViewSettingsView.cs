using System;

namespace s4fgi
{
    public interface ISideViewSettingsView
    {
        event Action OptionsRequested;
        event Action LegendToggled;
        void SetLegend(object value);
        object GetView();
        bool LegendOpen { get; set; }
        bool ResultsReady { get; set; }
    }
}
