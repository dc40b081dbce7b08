using System;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Creates the editor control that stands for one of the area-settings interfaces
    /// (ISettingsLayout, IGlobalSettings, IAreaSettingsView, IAreaSetting).
    /// </summary>
    public interface IGuiFactory
    {
        object CreateGui(Type type);
    }
}
