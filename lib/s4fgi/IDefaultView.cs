using System;

namespace s4fgi
{
    public interface IDefaultView : IAudienceView
    {
        event Action<string> NameEdited;
        event Action<double> StartXEdited;
        event Action<double> StartYEdited;
        event Action<double> EndXEdited;
        event Action<double> EndYEdited;
        event Action<ViewMode> ModeEdited;
        event Action<double> LengthEdited;
        event Action<double> AngleEdited;
        event Action RemoveRequested;
        void ShowName(object value);
        void ShowStartX(object value);
        void ShowStartY(object value);
        void ShowEndX(object value);
        void ShowEndY(object value);
        void ShowMode(object value);
        void ShowLength(object value);
        void ShowAngle(object value);
        void Show();
        void Hide();
        void ClearHighlight();
        void Highlight();
        void ShowLabelName(object value);
        void ShowLabelPath(object value);
        IObservable<bool> SnapToGridChecked { get; }
        IObservable<bool> ShowGridChecked { get; }
        IObservable<bool> LoopingChecked { get; }
        IObservable<bool> MutedChecked { get; }
        IObservable<bool> ExpandedChecked { get; }
        IObservable<bool> SelectableChecked { get; }
    }
}
