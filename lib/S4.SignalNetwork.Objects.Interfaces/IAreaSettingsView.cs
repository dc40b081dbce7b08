namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The list of per-area editors: cleared, then filled with one IAreaSetting control per area.
    /// </summary>
    public interface IAreaSettingsView
    {
        void RebuildAreas();

        void AddArea(object areaControl);
    }
}
