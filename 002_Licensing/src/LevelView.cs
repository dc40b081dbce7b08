/*
 * Plots sound level against projected distance as one polyline per sample tag, and keeps its two
 * axes in step with units, limits and an optional side view. Samples arrive through
 * SubscribeRecords when a job queue completes; RefreshData then turns them into DataPerLine via
 * EvaluateData, fits the axes via UpdateRanges and repaints, and onPaintPlatform draws the lines.
 * The Attach and SetMapper methods store the collaborators that these steps read, and several of
 * them hook source events that recompute ranges. The distance axis either follows the side view's
 * scroll and zoom or fits the data, while the level axis fits the data or uses manual limits.
 * Changed fires whenever the distance range is applied.
 */
using S3.GUI;
using Charting;
using S4.Core;
using s4dti;
using s4dtg;
using S4.GUI.WinForms.ExtendedControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Licensing {
    internal class LevelView : ChartControl, PointerInfo {

        private System.ComponentModel.IContainer components;
        private LayerForChart plotLayer;
        private LayerForChart textLayer;

        /// <summary>
        /// Set once in the constructor; NotifyResized reports through it.
        /// </summary>
        private IChangeNotifier changeNotifier { get; }
        /// <summary>
        /// These paints come from the ThemeManager, and SetColors maps each one onto a chart
        /// element, so the field names do not say which element they colour.
        /// </summary>
        private IPaint foreground { get; }
        private IPaint background { get; }
        private IPaint minimumLineProperty { get; }
        private IPaint maximumLineProperty { get; }
        private IPaint averageLineProperty { get; }
        private IPaint individualLinesProperty { get; }
        private IPaint gridColor { get; }

        private ObjectId seriesId { get; }

        private IDeviceSource deviceSource;
        private ISensorSource sensorSource;
        private IHandleSource handleSource;
        private IPositionable mapper;
        private IStateHolder stateHolder;
        private IStatusReader statusReader;
        private IMetricsSource metricsSource;

        /// <summary>
        /// Display length units per SI length unit, set by UpdateWidthScaling; every plotted X and
        /// both distance range modes multiply by it.
        /// </summary>
        private double WidthScaling { get; set; }
        private List<Sample> Samples { get; set; }

        /// <summary>
        /// Rebuilt by EvaluateData; each inner list is one tag's points sorted by scaled X, with
        /// level as Y.
        /// </summary>
        private List<List<Point2D>> DataPerLine { get; set; }

        public event Action Changed;

        public LevelView(ThemeManager settings, IChangeNotifier changeNotifier) {
            this.seriesId = new ObjectId();
            this.DataPerLine = new List<List<Point2D>>();
            this.WidthScaling = 1d;
            this.Samples = new List<Sample>();
            this.changeNotifier = changeNotifier;

            // Runs before the colours are read so that SetColors, which Load and ThemeChanged call
            // later, finds the axes it writes to already created.
            InitializeComponent(); // set basic settings

            this.individualLinesProperty = settings.GetColor("Charts_ForegroundColor");
            this.background = settings.GetColor("Charts_BackroundColor");
            this.minimumLineProperty = settings.GetColor("Charts_ForegroundColor");
            this.maximumLineProperty = settings.GetColor("Charts_ForegroundColor");
            this.averageLineProperty = settings.GetColor("Charts_ForegroundColor");
            this.foreground = settings.GetColor("Charts_ForegroundColor");
            this.gridColor = settings.GetColor("Grid_Color");
            settings.ThemeChanged += SetColors;

            Load += LevelView_Load; // set the colors
            StaticState.ActiveDocument = this;
        }

        /// <summary>
        /// Returns the ObjectId made in the constructor, so each view instance has its own.
        /// </summary>
        public ObjectId Context {
            get { return seriesId; }
        }

        public void Activate() {
            NotifyResized();
        }

        public void OnPressed(EventClickMouseButton levelEvent) {
        }

        public void OnReleased(EventClickMouseButton levelEvent) {
        }

        public void OnWheel(EventClickMouseButton levelEvent) {
        }

        public void OnDoubleClicked() {
        }

        /// <summary>
        /// Ignores the given points and feeds the current cursor position, converted to client
        /// coordinates, into OnMouseMove.
        /// </summary>
        public void OnMoved(Point2D from, Point2D to) {
            var position = PointToClient(Control.MousePosition);
            OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, position.X, position.Y, 0));
        }

        public void OnLeft() {
        }

        public void OnKeyDown(KeyCode selectionEvent) {
        }

        public void OnKeyUp(KeyCode selectionEvent) {
        }

        public bool TryGetMenu(out ChangeLogBase brush) {
            brush = null;
            return false;
        }

        public void OnItemClicked(ObjectId id) {
        }

        public void OnResized(double from, double to) {
        }

        /// <summary>
        /// Only Completed and Cancelled are hooked; the chart changes only when one of them fires.
        /// </summary>
        public void SubscribeRecords(IJobQueue queue) {
            queue.Completed += HandleRecordsCompleted;
            queue.Cancelled += HandleRecordsCancelled;
        }

        public void SetMapper(IPositionable positionable) {
            mapper = positionable;
        }

        /// <summary>
        /// Reads the host's length unit right away, so the scaling and the X caption are correct
        /// before any data arrives.
        /// </summary>
        public void AttachDocument(IDeviceSource source) {
            deviceSource = source;
            deviceSource.Host.Changed += HandleHostChanged;
            UpdateWidthScaling();
            UpdateXAxisTitle();
        }

        public void AttachSignal(ISensorSource source) {
            sensorSource = source;
            sensorSource.SynchronizeWithLevelViewChanged += HandleRangeSettingsChanged;
            sensorSource.ScaleAutoChanged += HandleLevelLimitsChanged;
            sensorSource.LowerLimitChanged += HandleLevelLimitsChanged;
            sensorSource.UpperLimitChanged += HandleLevelLimitsChanged;
        }

        /// <summary>
        /// SoundSourceShowBehind decides in GetDistanceStart whether the fitted distance range
        /// starts at the reference bounds or at zero.
        /// </summary>
        public void AttachAutoScale(IStatusReader reader) {
            statusReader = reader;
            statusReader.SoundSourceShowBehindChanged += HandleRangeSettingsChanged;
        }

        public void AttachCalibration(IMetricsSource source) {
            metricsSource = source;
            metricsSource.Changed += HandleRangeSettingsChanged;
        }

        public void AttachModeSource(IStateHolder holder) {
            stateHolder = holder;
        }

        public void AttachReference(IHandleSource source) {
            handleSource = source;
        }

        private void HandleLevelLimitsChanged() {
            UpdateLevelRange();
            Invalidate();
        }

        private void HandleRangeSettingsChanged() {
            UpdateRanges();
            Invalidate();
        }

        /// <summary>
        /// Clears the lines but leaves both axes at their last range, since UpdateRanges is not
        /// called.
        /// </summary>
        private void HandleRecordsCancelled() {
            Samples = new List<Sample>();
            EvaluateData();
            Invalidate();
        }

        /// <summary>
        /// Scaling must come before EvaluateData, which multiplies X by WidthScaling, and the
        /// ranges must be recomputed after the data so they fit the rescaled points.
        /// </summary>
        private void HandleHostChanged() {
            UpdateWidthScaling();
            UpdateXAxisTitle();
            EvaluateData();
            UpdateRanges();
            Invalidate();
        }

        /// <summary>
        /// Only selected samples are kept; Samples is replaced here, while RefreshData runs through
        /// UiDispatcher.RunOnUi.
        /// </summary>
        private void HandleRecordsCompleted(object sender, IStateView view) {
            Samples = view.Owner.Samples.Where(x => x.IsSelected).ToList();
            UiDispatcher.RunOnUi(RefreshData);
        }

        private void UpdateWidthScaling() {
            // One SI length unit converted to the host's display length unit, for example 1000 if
            // the host shows millimetres.
            WidthScaling = deviceSource.Host.FromSi("Length", 1d);
        }

        private void UpdateXAxisTitle() {
            XAxis.Caption = "D [" + deviceSource.Host.GetSymbol("Length") + "]";
        }

        private void UpdateYAxisTitle() {
            LeftYAxis.Caption = BRASATRA.Focus.Strings.CaptionLevelDb;
        }

        private void UpdateRanges() {
            UpdateLevelRange();
            // The level axis's labels set the plot area's left edge, which the distance range reads.
            RenderOffscreen();
            UpdateDistanceRange();
        }

        /// <summary>
        /// Does nothing until the signal, mode and status sources have all been attached.
        /// </summary>
        private void UpdateDistanceRange() {
            if (sensorSource == null || stateHolder == null || statusReader == null) {
                return;
            }
            if (sensorSource.SynchronizeWithLevelView) {
                SynchronizeDistanceRange();
                return;
            }
            AutoDistanceRange();
        }

        /// <summary>
        /// Needs AttachSignal to have run, because sensorSource is read without a check.
        /// </summary>
        private void UpdateLevelRange() {
            if (sensorSource.ScaleAuto) {
                AutoLevelRange();
                return;
            }
            ManualLevelRange();
        }

        /// <summary>
        /// The range ends at the largest scaled X over all lines and starts at GetDistanceStart.
        /// With no points, maximum stays at double.MinValue, so SetDistanceRange ignores the call
        /// and the axis keeps its range.
        /// </summary>
        private void AutoDistanceRange() {
            var minimum = double.MaxValue;
            var maximum = double.MinValue;
            foreach (var line in DataPerLine) {
                foreach (var point in line) {
                    minimum = Math.Min(minimum, point.X);
                    maximum = Math.Max(maximum, point.X);
                }
            }
            minimum = GetDistanceStart();
            SetDistanceRange(minimum, maximum);
        }

        /// <summary>
        /// When the source is shown behind or playback is running, the axis starts at the reference
        /// handle's fitted left edge in display units; otherwise it starts at zero.
        /// </summary>
        private double GetDistanceStart() {
            if (statusReader.SoundSourceShowBehind || stateHolder.State == PlaybackState2.Playing) {
                return handleSource.FittedBounds.Min.X * WidthScaling;
            }
            return 0d;
        }

        private void SynchronizeDistanceRange() {
            // Left is the side view's metres per metre of its device units (DotsPerInch to the inch,
            // 39.37 inches to the metre), so this gives metres per pixel of the side view.
            var metersPerPixel = metricsSource.Left / (s4dtg.MetricUnits.DotsPerInch * 39.37);
            // The plot area's left pixel, measured from metricsSource.Top, is turned into metres
            // and added to metricsSource.Angle. With 0.01 m per pixel, Angle 5, ChartArea.Left 60,
            // Top 20 and a 500 px wide area, the range is 5.4 to 10.4 m, times WidthScaling.
            var start = metricsSource.Angle + (ChartArea.Left - metricsSource.Top) * metersPerPixel;
            SetDistanceRange(start * WidthScaling, ((ChartArea.Right - ChartArea.Left) * metersPerPixel + start) * WidthScaling);
        }

        /// <summary>
        /// With no points, the margin step turns the sentinels into +infinity and -infinity, so
        /// SetLevelRange rejects them and the axis is left unchanged.
        /// </summary>
        private void AutoLevelRange() {
            var minimum = double.MaxValue;
            var maximum = double.MinValue;
            foreach (var line in DataPerLine) {
                foreach (var point in line) {
                    minimum = Math.Min(minimum, point.Y);
                    maximum = Math.Max(maximum, point.Y);
                }
            }
            AddMargin(ref minimum, ref maximum);
            SetLevelRange(minimum, maximum);
        }

        /// <summary>
        /// The upper margin is taken from the already widened span. For 40 to 80: minimum becomes
        /// 40 - 2 = 38, then maximum becomes 80 + 0.05 * 42 = 82.1.
        /// </summary>
        private static void AddMargin(ref double minimum, ref double maximum) {
            minimum = minimum - 0.05 * (maximum - minimum);
            maximum = maximum + 0.05 * (maximum - minimum);
        }

        private void ManualLevelRange() {
            SetLevelRange(sensorSource.LowerLimit, sensorSource.UpperLimit);
        }

        /// <summary>
        /// An empty or inverted range is ignored. Which bound is written first depends on where the
        /// new range lies, so the axis never holds a minimum above its maximum between the two
        /// assignments.
        /// </summary>
        private void SetLevelRange(double minimum, double maximum) {
            if (minimum >= maximum) {
                return;
            }
            if (minimum < LeftYAxis.Maximum) {
                LeftYAxis.Minimum = (float)minimum;
                LeftYAxis.Maximum = (float)maximum;
                return;
            }
            LeftYAxis.Maximum = (float)maximum;
            LeftYAxis.Minimum = (float)minimum;
        }

        /// <summary>
        /// Same ordering rule as SetLevelRange; only a range that is actually applied raises
        /// Changed.
        /// </summary>
        private void SetDistanceRange(double minimum, double maximum) {
            if (minimum >= maximum) {
                return;
            }
            if (minimum < XAxis.Maximum) {
                XAxis.Minimum = (float)minimum;
                XAxis.Maximum = (float)maximum;
            } else {
                XAxis.Maximum = (float)maximum;
                XAxis.Minimum = (float)minimum;
            }
            OnChanged();
        }

        private void OnChanged() {
            Changed?.Invoke();
        }

        /// <summary>
        /// If any sample's level is NaN, every line is dropped and the chart draws nothing.
        /// </summary>
        private void EvaluateData() {
            DataPerLine = new List<List<Point2D>>();
            if (HasInvalidSamples()) {
                return;
            }
            // There is one polyline per Tag (the line a sample was taken on). Samples keep their
            // incoming order within a group until the sort below.
            foreach (var group in Samples.GroupBy(x => x.Tag)) {
                var pointData = new List<Point2D>();
                foreach (var sample in group) {
                    // The mapper must be set before samples arrive. Each 3D position is projected
                    // onto its plane, and only the projected X is kept as distance.
                    var projected = mapper.Location.ProjectToPlane(new Point3D(sample.Position.X, sample.Position.Y, sample.Position.Z));
                    var point = new Point2D(projected.X, sample.Level);
                    var scaled = new Point2D(point.X * WidthScaling, point.Y);
                    pointData.Add(scaled);
                }
                // Sorting by distance makes each path run left to right, whatever order the tag's
                // samples arrived in.
                pointData.Sort((a, b) => a.X.CompareTo(b.X));
                DataPerLine.Add(pointData);
            }
        }

        private bool HasInvalidSamples() {
            return Samples.Any(x => double.IsNaN(x.Level));
        }

        private void onPaintPlatform(object sender, PaintContextArgs e) {
            // The canvas transform maps data units to pixels. Scaling the pen by the inverse
            // factors keeps each line one pixel wide at any zoom, and a line with fewer than two
            // points adds no segments.
            var scaleX = 1f / e.Canvas.Transform.Elements[0];
            var scaleY = 1f / e.Canvas.Transform.Elements[3];
            foreach (var line in DataPerLine) {
                var path = new GraphicsPath();
                for (int i = 0; i < line.Count - 1; i++) {
                    path.AddLine((float)line[i].X, (float)line[i].Y, (float)line[i + 1].X, (float)line[i + 1].Y);
                }
                using (var pen = new Pen(individualLinesProperty.Color, 1f)) {
                    pen.ScaleTransform(scaleX, scaleY);
                    e.Canvas.DrawPath(pen, path);
                }
            }
        }

        protected void LevelView_Load(object sender, EventArgs e) {
            UpdateYAxisTitle();
            SetColors();
        }

        /// <summary>
        /// Also bound to ThemeChanged, so a theme switch recolours the grid, axes and captions and
        /// then repaints.
        /// </summary>
        protected void SetColors() {
            base.GridColor = gridColor.Color;
            ForeColor = individualLinesProperty.Color;
            base.BackColor = background.Color;
            base.AxisPenColor = minimumLineProperty.Color;
            base.AxisTextColor = maximumLineProperty.Color;

            base.XAxis.CaptionColor = averageLineProperty.Color;
            base.LeftYAxis.CaptionColor = foreground.Color;
            Invalidate();
        }

        /// <summary>
        /// Hovering over the title turns the cursor into a hand, and a left click on the title
        /// reports a resize through the change notifier.
        /// </summary>
        private void onChartMouse(object sender, ChartMouseEventArgs e) {
            if (e.State == ChartMouseButtonState.Move) {
                UpdateCursor(e.ChartArea);
                return;
            }
            if (e.State == ChartMouseButtonState.Down && e.MouseArgs.Button == MouseButtons.Left && e.ChartArea == ChartMouseAction.Title) {
                NotifyResized();
            }
        }

        private void onResize(object sender, EventArgs e) {
            // The distance range reads ChartArea, so layout is brought up to date before it is
            // recomputed for the new size.
            RenderOffscreen();
            UpdateDistanceRange();
            Invalidate();
        }

        private void RenderOffscreen() {
            // Painting into a throwaway 1x1 bitmap with an empty clip runs the chart's layout
            // pass, so ChartArea is current before it is read, without drawing to the screen.
            var bitmap = new Bitmap(1, 1);
            OnPaint(new PaintEventArgs(Graphics.FromImage(bitmap), default(Rectangle)));
        }

        private void UpdateCursor(ChartMouseAction action) {
            Cursor = action == ChartMouseAction.Title ? Cursors.Hand : Cursors.Default;
        }

        private void NotifyResized() {
            changeNotifier.NotifyChange(ChangeKind.Resized);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            // The units host outlives the view: a disposed view must not redraw on a units change.
            if (disposing && deviceSource != null) {
                deviceSource.Host.Changed -= HandleHostChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both layers are Plot1 layers. textLayer serves as the grid layer and also draws the
        /// level lines through onPaintPlatform. The captions set here are placeholders until
        /// UpdateXAxisTitle and UpdateYAxisTitle replace them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LevelView));
            var xAxis = new Charting.Axis();
            var yAxis = new Charting.Axis();
            this.plotLayer = new S3.GUI.LayerForChart(this.components);
            this.textLayer = new S3.GUI.LayerForChart(this.components);
            this.SuspendLayout();
            // 
            // plotLayer
            // 
            this.plotLayer.LayerType = S3.GUI.LayerType.Plot1;
            // 
            // textLayer
            // 
            this.textLayer.LayerType = S3.GUI.LayerType.Plot1;
            this.textLayer.LayerPaint += new LabelMovedHandler(this.onPaintPlatform);
            // 
            // LevelView
            // 
            resources.ApplyResources(this, "$this");
            xAxis.Caption = "D [m]";
            xAxis.CaptionColor = System.Drawing.Color.Black;
            xAxis.ShowGridLines = true;
            this.XAxis = xAxis;
            yAxis.Caption = "Level [dB]";
            yAxis.CaptionColor = System.Drawing.Color.Black;
            yAxis.ShowGridLines = true;
            this.LeftYAxis = yAxis;
            this.BackColor = System.Drawing.Color.White;
            this.ChartMargin = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.GridLayer = this.textLayer;
            this.Layers.Add(this.plotLayer);
            this.Layers.Add(this.textLayer);
            this.Name = "LevelView";
            this.MouseAction += new LayerMovedHandler(this.onChartMouse);
            this.Resize += this.onResize;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The order matters: the data must be rebuilt before the ranges are fitted to it, and the
        /// ranges set before the repaint.
        /// </summary>
        private void RefreshData() {
            EvaluateData();
            UpdateRanges();
            Invalidate();
        }
    }
}
