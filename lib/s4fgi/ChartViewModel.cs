using System;

namespace s4fgi
{
    public interface ChartViewModel
    {
        event Action ApplyRequested;
        event Action CloseRequested;
        void HideWindow();
        void ShowWindow();
        System.Collections.Generic.List<string> CabinetNames { get; set; }
        int FirstCabinet { get; set; }
        int LastCabinet { get; set; }
        object ReceiverSites { get; set; }
        System.Collections.Generic.IList<ulong> SelectedReceivers { get; set; }
        AutoSplayStrategy Strategy { get; set; }
        bool eghc { get; set; }
        bool StrategySectionExpanded { get; set; }
        bool TargetAreasSectionExpanded { get; set; }
        bool KeepTilt { get; set; }
        bool TiltEditable { get; set; }
    }
}
