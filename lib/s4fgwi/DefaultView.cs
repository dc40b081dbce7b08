using System;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms view of an area in Cartesian form: start and end X/Y, length and angle.
    /// </summary>
    public class DefaultView : AreaPropertiesView, s4fgi.IDefaultView
    {
        private readonly System.Windows.Forms.TextBox startX;
        private readonly System.Windows.Forms.TextBox startY;
        private readonly System.Windows.Forms.TextBox endX;
        private readonly System.Windows.Forms.TextBox endY;
        private readonly System.Windows.Forms.TextBox length;
        private readonly System.Windows.Forms.TextBox angle;

        public DefaultView()
        {
            startX = AddNumber("Start X", value => StartXEdited?.Invoke(value));
            startY = AddNumber("Start Y", value => StartYEdited?.Invoke(value));
            endX = AddNumber("End X", value => EndXEdited?.Invoke(value));
            endY = AddNumber("End Y", value => EndYEdited?.Invoke(value));
            length = AddNumber("Length", value => LengthEdited?.Invoke(value));
            angle = AddNumber("Angle", value => AngleEdited?.Invoke(value));
            SnapToGridChecked = AddCheck("Snap to grid");
            ShowGridChecked = AddCheck("Show grid");
            LoopingChecked = AddCheck("Looping");
            MutedChecked = AddCheck("Muted");
            ExpandedChecked = AddCheck("Expanded");
            SelectableChecked = AddCheck("Selectable");
        }

        public event Action<double> StartXEdited;
        public event Action<double> StartYEdited;
        public event Action<double> EndXEdited;
        public event Action<double> EndYEdited;
        public event Action<double> LengthEdited;
        public event Action<double> AngleEdited;

        public IObservable<bool> SnapToGridChecked { get; }
        public IObservable<bool> ShowGridChecked { get; }
        public IObservable<bool> LoopingChecked { get; }
        public IObservable<bool> MutedChecked { get; }
        public IObservable<bool> ExpandedChecked { get; }
        public IObservable<bool> SelectableChecked { get; }

        public void ShowStartX(object value) { ShowValue(startX, value); }
        public void ShowStartY(object value) { ShowValue(startY, value); }
        public void ShowEndX(object value) { ShowValue(endX, value); }
        public void ShowEndY(object value) { ShowValue(endY, value); }
        public void ShowLength(object value) { ShowValue(length, value); }
        public void ShowAngle(object value) { ShowValue(angle, value); }

        void s4fgi.IDefaultView.Show() { OpenDetails(true); }
        void s4fgi.IDefaultView.Hide() { OpenDetails(false); }
    }
}
