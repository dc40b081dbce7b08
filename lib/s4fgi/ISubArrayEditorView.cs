using System;

namespace s4fgi
{
    public interface ISubArrayEditorView
    {
        event Action<string> PropertyEdited;
        void SetConfigurationEditor(object value);
        void RefreshLengths();
        void SetExpertMode(object value);
        void SetTitle(object value);
        void SetFrequencyLimit(object value);
        void SetElements(object value);
        string Label { get; set; }
        SetupType SetupType { get; set; }
        S4.Core.Point3D Position { get; set; }
        double HorizontalAngle { get; set; }
        int BoxCount { get; set; }
        double CoverageAngle { get; set; }
        double Spacing { get; set; }
        double TotalWidth { get; set; }
        int Stack { get; set; }
    }
}
