using System.ComponentModel;
using Signals;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The optimisation target of one area; SettingChanged names the property that changed.
    /// </summary>
    public interface IAreaSetting
    {
        event PropertyChangedEventHandler SettingChanged;

        AreaKind AreaType { get; set; }

        DecibelLevel RelativeLevel { get; set; }

        DecibelLevel SplDecay { get; set; }

        void SetAreaName(string areaName);
    }
}
