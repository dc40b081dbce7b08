using System.ComponentModel;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The optimisation target of one area; SettingChanged names the property that changed.
    /// </summary>
    public interface IAreaSetting
    {
        event PropertyChangedEventHandler SettingChanged;

        AreaKind AreaType { get; set; }

        LevelValue RelativeLevel { get; set; }

        LevelValue SplDecay { get; set; }

        void SetAreaName(string areaName);
    }
}
