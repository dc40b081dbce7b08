using System;

namespace s4fgwi
{
    /// <summary>
    /// The Windows Forms view of an area relative to its zone's origin: start and end points both
    /// as X/Y and as radius/angle.
    /// </summary>
    public class PolarView : AreaPropertiesView, s4fgi.IPolarView
    {
        private readonly System.Windows.Forms.TextBox startX;
        private readonly System.Windows.Forms.TextBox startY;
        private readonly System.Windows.Forms.TextBox startRadius;
        private readonly System.Windows.Forms.TextBox startAngle;
        private readonly System.Windows.Forms.TextBox endX;
        private readonly System.Windows.Forms.TextBox endY;
        private readonly System.Windows.Forms.TextBox endRadius;
        private readonly System.Windows.Forms.TextBox endAngle;

        public PolarView()
        {
            startX = AddNumber("Start X", value => StartXEdited?.Invoke(value));
            startY = AddNumber("Start Y", value => StartYEdited?.Invoke(value));
            startRadius = AddNumber("Start radius", value => StartRadiusEdited?.Invoke(value));
            startAngle = AddNumber("Start angle", value => StartAngleEdited?.Invoke(value));
            endX = AddNumber("End X", value => EndXEdited?.Invoke(value));
            endY = AddNumber("End Y", value => EndYEdited?.Invoke(value));
            endRadius = AddNumber("End radius", value => EndRadiusEdited?.Invoke(value));
            endAngle = AddNumber("End angle", value => EndAngleEdited?.Invoke(value));
            SnapToGridChecked = AddCheck("Snap to grid");
            ShowGridChecked = AddCheck("Show grid");
            AutoPlayChecked = AddCheck("Auto play");
            LockPositionChecked = AddCheck("Lock position");
            LoopingChecked = AddCheck("Looping");
            MutedChecked = AddCheck("Muted");
            VisibleChecked = AddCheck("Visible");
            SoloedChecked = AddCheck("Solo");
        }

        public event Action<double> StartXEdited;
        public event Action<double> StartYEdited;
        public event Action<double> StartRadiusEdited;
        public event Action<double> StartAngleEdited;
        public event Action<double> EndXEdited;
        public event Action<double> EndYEdited;
        public event Action<double> EndRadiusEdited;
        public event Action<double> EndAngleEdited;

        public IObservable<bool> SnapToGridChecked { get; }
        public IObservable<bool> ShowGridChecked { get; }
        public IObservable<bool> AutoPlayChecked { get; }
        public IObservable<bool> LockPositionChecked { get; }
        public IObservable<bool> LoopingChecked { get; }
        public IObservable<bool> MutedChecked { get; }
        public IObservable<bool> VisibleChecked { get; }
        public IObservable<bool> SoloedChecked { get; }

        public void ShowStartX(object value) { ShowValue(startX, value); }
        public void ShowStartY(object value) { ShowValue(startY, value); }
        public void ShowStartRadius(object value) { ShowValue(startRadius, value); }
        public void ShowStartAngle(object value) { ShowValue(startAngle, value); }
        public void ShowEndX(object value) { ShowValue(endX, value); }
        public void ShowEndY(object value) { ShowValue(endY, value); }
        public void ShowEndRadius(object value) { ShowValue(endRadius, value); }
        public void ShowEndAngle(object value) { ShowValue(endAngle, value); }

        void s4fgi.IPolarView.Show() { OpenDetails(true); }
        void s4fgi.IPolarView.Hide() { OpenDetails(false); }
    }
}
