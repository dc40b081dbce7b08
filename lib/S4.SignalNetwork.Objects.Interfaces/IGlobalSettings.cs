using System.ComponentModel;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Optimisation settings that hold for all areas; SettingChanged names the property that changed.
    /// </summary>
    public interface IGlobalSettings
    {
        event PropertyChangedEventHandler SettingChanged;

        bool ImplicitDontCare { get; set; }

        double OptimizationAccuracy { get; set; }
    }
}
