using System;

namespace s4fgi
{
    public interface IPolarView : IAudienceView
    {
        event Action<string> NameEdited;
        event Action<double> StartXEdited;
        event Action<double> StartYEdited;
        event Action<double> StartRadiusEdited;
        event Action<double> StartAngleEdited;
        event Action<double> EndXEdited;
        event Action<double> EndYEdited;
        event Action<double> EndRadiusEdited;
        event Action<double> EndAngleEdited;
        event Action<ViewMode> ModeEdited;
        event Action RemoveRequested;
        void Show();
        void Hide();
        void ShowName(object value);
        void ShowMode(object value);
        void ShowStartX(object value);
        void ShowStartY(object value);
        void ShowEndX(object value);
        void ShowEndY(object value);
        void ShowEndAngle(object value);
        void ShowEndRadius(object value);
        void ShowStartAngle(object value);
        void ShowStartRadius(object value);
        void ShowLabelName(object value);
        void ShowLabelPath(object value);
        void ClearHighlight();
        void Highlight();
        IObservable<bool> SnapToGridChecked { get; }
        IObservable<bool> ShowGridChecked { get; }
        IObservable<bool> AutoPlayChecked { get; }
        IObservable<bool> LockPositionChecked { get; }
        IObservable<bool> LoopingChecked { get; }
        IObservable<bool> MutedChecked { get; }
        IObservable<bool> VisibleChecked { get; }
        IObservable<bool> SoloedChecked { get; }
    }
}
