/*
 * Draws one frequency-band level curve per tracked receiver, as step bars or connected lines, and
 * can show each curve relative to a reference receiver. Changes from the pair tracker, settings
 * whose names start with "FrequencyView", and the ReferenceNumber and HiddenIds setters all lead
 * into UpdateChart. UpdateChart rebuilds the band labels, has TryComputeSeries compute levels per
 * sample, picks the Y range and sets the X ticks. OnPaintLayer then draws on the data layer from
 * the shared samples, bandLevels, hiddenIds and referenceNumber fields. Scene must be set before
 * UpdateChart runs with samples, because it reads the scene's receiver count.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using s3;
    using Charting;
    using s4dti;
    using S3.GUI;
    using BRASATRA.Focus;

    internal class FrequencyChart : ChartControl
    {
        private readonly IPairTracker pairTracker;
        private readonly IChangeNotifier changeNotifier;
        private readonly IPaint foregroundColor;
        private readonly IPaint backgroundColor;
        private readonly IPaint plotAreaColor;
        private readonly IPaint borderColor;
        private readonly IPaint xAxisColor;
        private readonly IPaint yAxisColor;
        private readonly IPaint gridColor;
        private readonly IPaint ratedBandwidthColor;
        /// <summary>
        /// Null until the pair tracker first raises Changed; UpdateChart and OnPaintLayer return
        /// early while it is null.
        /// </summary>
        private List<Sample> samples;
        private string[] bandLabels;
        /// <summary>
        /// One level array per sample, keyed by the sample's receiver point. It is replaced only
        /// when every sample yields levels, so a partial computation leaves the previous dictionary
        /// in place.
        /// </summary>
        private Dictionary<NumberedPoint, double[]> bandLevels;
        /// <summary>
        /// Store values of receivers left out of both auto-scaling and painting.
        /// </summary>
        private ReadOnlyCollection<ulong> hiddenIds;
        /// <summary>
        /// Number of the receiver whose levels are subtracted band by band from every curve. If no
        /// key in bandLevels has this number, absolute levels are used.
        /// </summary>
        private int referenceNumber;
        private SoundScene scene;
        /// <summary>
        /// Pixel headroom kept above the highest value when auto-scaling; see the unitsPerPixel
        /// step in UpdateChart.
        /// </summary>
        private float topMarginPixels;
        private ValueValidatedHandler hoverInfoHandler;
        private IContainer components;
        private LayerForChart dataLayer;
        private LayerForChart overlayLayer;

        public float TopMarginPixels {
            get {
                return topMarginPixels;
            }
            set {
                this.topMarginPixels = value;
            }
        }
        /// <summary>
        /// Resolves the theme paints, builds the layers between BeginUpdate and EndUpdate, and
        /// subscribes to settings, theme, load and pair-tracker events. Dispose removes each of
        /// these four subscriptions.
        /// </summary>
        public FrequencyChart(IPairTracker tracker, IChangeNotifier notifier)
        {
            this.foregroundColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.backgroundColor = ThemeManager.CurrentTheme.GetColor("Charts_BackroundColor");
            this.plotAreaColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.borderColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.xAxisColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.yAxisColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.gridColor = ThemeManager.CurrentTheme.GetColor("Grid_Color");
            this.ratedBandwidthColor = ThemeManager.CurrentTheme.GetColor("Charts_RatedBandwidthSectionsColor");
            // Empty starting values let label and hidden-id lookups run before the first
            // UpdateChart.
            this.bandLabels = new string[0];
            this.hiddenIds = new List<ulong>().AsReadOnly();

            this.BeginUpdate();
            this.InitializeComponent();

            // Sets the minimum label width the left axis reserves to the width of this sample
            // text.
            this.LeftYAxis.MinLabelWidthText = "888";

            MainForm.Settings2.PropertyChanged += this.OnSettingsChanged;

            this.EndUpdate();

            ThemeManager.CurrentTheme.ThemeChanged += this.OnThemeChanged;

            this.ApplyTheme();

            this.Load += this.OnChartLoad;

            this.pairTracker = tracker;
            this.changeNotifier = notifier;
            // From here on, each tracker change replaces samples and recomputes the chart.
            this.pairTracker.Changed += this.OnPairsChanged;
        }

        private void OnPairsChanged()
        {
            // Keeps only the second item of each tracked pair, in tracker order.
            this.samples = this.pairTracker.Pairs.Select(pair => pair.Item2).ToList();
            this.UpdateChart();
        }

        public ValueValidatedHandler HoverInfoHandler {
            get {
                return this.hoverInfoHandler;
            }
            set {
                this.hoverInfoHandler = value;
            }
        }

        /// <summary>
        /// The setter recomputes, because the reference decides both the subtraction and whether
        /// relative or absolute fixed limits apply.
        /// </summary>
        public int ReferenceNumber {
            get {
                return this.referenceNumber;
            }
            set {
                this.referenceNumber = value;
                this.UpdateChart();
            }
        }

        public SoundScene Scene {
            get {
                return this.scene;
            }
            set {
                this.scene = value;
            }
        }

        /// <summary>
        /// Write-only. It recomputes because auto-scaling skips hidden receivers, then invalidates
        /// so hidden curves disappear.
        /// </summary>
        internal ReadOnlyCollection<ulong> HiddenIds {
            set {
                this.hiddenIds = value;
                this.UpdateChart();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Returns the live dictionary, null until the first complete computation.
        /// </summary>
        internal Dictionary<NumberedPoint, double[]> BandLevels {
            get {
                return this.bandLevels;
            }
        }

        /// <summary>
        /// Exposes the label array itself, so UpdateChart's writes through this property fill
        /// bandLabels.
        /// </summary>
        internal IList<string> BandLabels {
            get {
                return this.bandLabels;
            }
        }

        private void OnChartLoad(object sender, EventArgs e)
        {
            this.ApplyTheme();
        }

        private void OnThemeChanged()
        {
            this.ApplyTheme();
        }

        /// <summary>
        /// Pushes the current theme paints onto the chart and axes and then repaints. It runs at
        /// construction, on load and on each theme change.
        /// </summary>
        private void ApplyTheme()
        {
            this.GridColor = this.gridColor.Color;
            this.ForeColor = this.foregroundColor.Color;
            this.PlotBackColor = this.backgroundColor.Color;
            this.PlotBackColor = this.plotAreaColor.Color;
            this.AxisPenColor = this.borderColor.Color;
            this.XAxis.CaptionColor = this.xAxisColor.Color;
            this.LeftYAxis.CaptionColor = this.yAxisColor.Color;
            this.Invalidate();
        }

        private void OnSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            // Settings outside the "FrequencyView" prefix do not affect this chart.
            if (!e.PropertyName.StartsWith("FrequencyView")) {
                return;
            }

            this.UpdateChart();
        }

        /// <summary>
        /// Returns without touching the axes when there are no samples or no receivers, or when any
        /// sample has no levels yet. Otherwise it applies the new limits and ticks inside
        /// BeginUpdate/EndUpdate.
        /// </summary>
        private void UpdateChart()
        {
            if (null == this.samples || 0 == this.samples.Count || 0 == this.scene.Receivers.Count) {
                return;
            }

            SampledScale resolution = LogScaleFactory.Create((LogScaleFactory.LogResolution)MainForm.Settings2.FrequencyView_BandResolution);
            int bandCount = resolution.BandCount;
            this.bandLabels = new string[bandCount];
            for (int band = 0; band < bandCount; band++) {
                // Labels are rebuilt before the levels, so they follow the new resolution even if
                // the computation below is incomplete.
                this.BandLabels[band] = resolution.FormatFrequencyShort(band, false, true);
            }

            // When incomplete, the axes keep their previous limits and bandLevels keeps its
            // previous dictionary.
            if (!this.TryComputeSeries()) {
                return;
            }

            double lowerLimit = -1D;
            double upperLimit = 1D;
            if (MainForm.Settings2.FrequencyView_AutoScale) {
                // Inverted extremes let the first visible value set both limits.
                lowerLimit = double.MaxValue;
                upperLimit = double.MinValue;
                NumberedPoint reference = this.BandLevels.Keys.FirstOrDefault(point => point.Number == this.ReferenceNumber);

                foreach (var sample in this.samples) {
                    var point = (sample.Tag as IExecutableNode).Tag as NumberedPoint;
                    // Samples whose tag yields no NumberedPoint, or whose store value is hidden,
                    // do not widen the range.
                    if (null != point && !this.hiddenIds.Contains(point.Store.Value)) {
                        for (int band = 0; band < this.BandLevels[point].Length; band++) {
                            lowerLimit = Math.Min(lowerLimit, this.BandLevels[point][band] - (null == reference ? 0D : this.BandLevels[reference][band]));
                            upperLimit = Math.Max(upperLimit, this.BandLevels[point][band] - (null == reference ? 0D : this.BandLevels[reference][band]));
                        }
                    }
                }

                // Still inverted means no visible sample contributed, so the range falls back to
                // -1 to 1.
                if (lowerLimit > upperLimit) {
                    lowerLimit = -1D;
                    upperLimit = 1D;
                }

                // Pads the bottom by 5% of the span, with the span taken as at least 1. Example:
                // 40 to 80 gives a span of 40, so the lower limit becomes 38.
                lowerLimit -= 0.05f * Math.Max(1, upperLimit - lowerLimit);

                // Converts the top margin from pixels to data units. Example: 38 to 80 is 42 units
                // over a height of 300 minus a margin of 20, which is 0.15 per pixel, so the upper
                // limit grows by 3 to 83.
                var unitsPerPixel = (upperLimit - lowerLimit) / (this.Height - this.TopMarginPixels);
                upperLimit += unitsPerPixel * this.TopMarginPixels;
            }
            else {
                // Fixed limits: the relative pair when some point carries the reference number,
                // otherwise the absolute pair.
                var hasReference = false;
                foreach (var point in this.BandLevels.Keys) {
                    if (this.ReferenceNumber == point.Number) {
                        hasReference = true;
                        break;
                    }
                }
                if (hasReference) {
                    lowerLimit = MainForm.Settings2.FrequencyView_LowerLimitRelative;
                    upperLimit = MainForm.Settings2.FrequencyView_UpperLimitRelative;
                }
                else {
                    lowerLimit = MainForm.Settings2.FrequencyView_LowerLimitAbsolute;
                    upperLimit = MainForm.Settings2.FrequencyView_UpperLimitAbsolute;
                }
            }

            this.BeginUpdate();

            this.Title = string.Empty;
            // Each band index sits at the centre of a slot one unit wide. Example: 10 bands span
            // -0.5 to 9.5.
            this.XAxis.Minimum = -0.5f;
            this.XAxis.Maximum = bandCount - 0.5f;
            this.XAxis.Caption = Strings.CaptionFrequencyHz;

            this.LeftYAxis.Minimum = (float)lowerLimit;
            this.LeftYAxis.Maximum = (float)upperLimit;
            this.LeftYAxis.Caption = Strings.CaptionLevelDb;

            var ticks = new List<AxisTickLabel>();
            for (int band = 0; band < bandCount; band++) {
                var tick = new AxisTickLabel(band, this.BandLabels[band], TickPriorities.Lowest);
                // Every band gets a lowest-priority label. Bands 1, 4, 7 and so on also get Low
                // label and Medium grid priority, and bands 1, 10, 19 and so on also get Medium
                // label priority.
                if (band % 3 == 1) {
                    tick.Priority |= TickPriorities.Low;

                    tick.GridPriority |= TickPriorities.Medium;

                    if (band % 9 == 1) {
                        tick.Priority |= TickPriorities.Medium;
                    }
                }

                ticks.Add(tick);
            }

            this.SetXAxisTicks(ticks);
            this.EndUpdate();

            // Repaints at once so the layers draw with the new axes.
            this.Refresh();
        }

        /// <summary>
        /// Computes levels for every sample at the configured resolution into a new dictionary. An
        /// empty array marks the result incomplete, but the loop still goes on, and bandLevels is
        /// swapped only on full success. Dictionary.Add throws if two samples map to the same point
        /// or if a point is null.
        /// </summary>
        public bool TryComputeSeries()
        {
            var complete = true;
            var levels = new Dictionary<NumberedPoint, double[]>();
            foreach (var sample in this.samples) {
                var values = SoundScene.BandLevelsFunc(sample, (LogScaleFactory.LogResolution)MainForm.Settings2.FrequencyView_BandResolution);
                if (0 == values.Length)
                    complete = false;
                levels.Add((sample.Tag as IExecutableNode).Tag as NumberedPoint, values);
            }

            if (complete) {
                this.bandLevels = levels;
            }
            return complete;
        }

        /// <summary>
        /// Draws in data coordinates: it first shades the regions outside the rated frequency
        /// range, then draws each visible receiver's curve. Any exception ends the paint without
        /// rethrowing.
        /// </summary>
        private void OnPaintLayer(object sender, PaintContextArgs e)
        {
            try {
            if (this.samples == null || this.BandLevels == null)
                return;

            SoundScene.FrequencyRangeFunc(out double lowerFrequency, out double upperFrequency);

            var resolution = LogScaleFactory.Create((LogScaleFactory.LogResolution)MainForm.Settings2.FrequencyView_BandResolution);
            {
                using (var brush = new SolidBrush(this.ratedBandwidthColor.Color)) {
                    // The first rectangle runs from the left axis edge to the lower rated
                    // frequency, and the second from the upper rated frequency to the right edge.
                    // Both cover the full Y range.
                    e.Canvas.FillRectangle(brush, this.XAxis.Minimum, this.LeftYAxis.Minimum, (float)(resolution.PositionOfFrequency(lowerFrequency) - this.XAxis.Minimum), this.LeftYAxis.Maximum - this.LeftYAxis.Minimum);
                    e.Canvas.FillRectangle(brush, (float)resolution.PositionOfFrequency(upperFrequency), this.LeftYAxis.Minimum, (float)(this.XAxis.Maximum - resolution.PositionOfFrequency(upperFrequency)), this.LeftYAxis.Maximum - this.LeftYAxis.Minimum);
                }
            }

            // Looks up the reference the same way UpdateChart does; null means absolute levels.
            NumberedPoint reference = null;
            foreach (var point in this.BandLevels.Keys) {
                if (point.Number == this.ReferenceNumber) {
                    reference = point;
                    break;
                }
            }

            for (int index = 0; index < this.samples.Count; index++) {
                var receiver = (this.samples[index].Tag as IExecutableNode).Tag as NumberedPoint;
                if (null != receiver && !this.hiddenIds.Contains(receiver.Store.Value)) {
                    using (var pen = new Pen(SeriesPenFactory.GetReceiverColor(receiver.Number, true, false, false))) {
                            // Divides by the canvas transform's X and Y scale (M11, M22), so the
                            // pen width stays constant on screen although drawing happens in data
                            // units.
                            pen.ScaleTransform(1f / e.Canvas.Transform.Elements[0], 1f / e.Canvas.Transform.Elements[3]);
                            // Line mode joins band centres. Example: band 1 draws from (0, level
                            // 0) to (1, level 1), and band 0 draws nothing of its own.
                            if (MainForm.Settings2.FrequencyView_ShowLinesInsteadOfBars) {
                                for (int band = 0; band < this.BandLevels[receiver].Length; band++) {
                                    if (band > 0) {
                                        if (reference == null) {
                                            e.Canvas.DrawLine(pen, band - 1, (float)this.BandLevels[receiver][band - 1], band, (float)this.BandLevels[receiver][band]);
                                        }
                                        else {
                                            e.Canvas.DrawLine(pen, band - 1, (float)this.BandLevels[receiver][band - 1] - (float)this.BandLevels[reference][band - 1], band, (float)this.BandLevels[receiver][band] - (float)this.BandLevels[reference][band]);
                                        }
                                    }
                                }
                            }
                            else {
                                // Bar mode draws a step outline. Each band gets a horizontal
                                // segment from band-0.5 to band+0.5 at its level, and after the
                                // first band a vertical riser at band-0.5 from the previous level.
                                // Example: a previous level of 55 and level 60 at band 2 give a
                                // riser at x=1.5 and a top from 1.5 to 2.5.
                                for (int band = 0; band < this.BandLevels[receiver].Length; band++) {
                                    if (reference == null) {
                                        if (band > 0)
                                            e.Canvas.DrawLine(pen, band - 0.5f, (float)this.BandLevels[receiver][band - 1], band - 0.5f, (float)this.BandLevels[receiver][band]);
                                        e.Canvas.DrawLine(pen, band - 0.5f, (float)this.BandLevels[receiver][band], band + 0.5f, (float)this.BandLevels[receiver][band]);
                                    }
                                    else
                                    {
                                        if (band > 0) {
                                            e.Canvas.DrawLine(pen, band - 0.5f, (float)this.BandLevels[receiver][band - 1] - (float)this.BandLevels[reference][band - 1], band - 0.5f, (float)this.BandLevels[receiver][band] - (float)this.BandLevels[reference][band]);
                                        }
                                        e.Canvas.DrawLine(pen, band - 0.5f, (float)this.BandLevels[receiver][band] - (float)this.BandLevels[reference][band], band + 0.5f, (float)this.BandLevels[receiver][band] - (float)this.BandLevels[reference][band]);
                                    }
                                }
                            }
                        }
                }
            }
            } catch{}
        }

        internal void Redraw()
        {
            this.UpdateChart();
        }

        /// <summary>
        /// A left-button press on the title sends a Shown change. Moves reset the cursor and report
        /// or clear hover text.
        /// </summary>
        private void OnChartMouse(object sender, ChartMouseEventArgs e)
        {
            try {
            if (e.State == ChartMouseButtonState.Down && e.MouseArgs.Button == MouseButtons.Left && e.ChartArea == ChartMouseAction.Title) {
                changeNotifier.NotifyChange(ChangeKind.Shown);
            }

            if (e.State == ChartMouseButtonState.Move) {
                this.Cursor = Cursors.Default;

                if (e.ChartArea == ChartMouseAction.PlotArea && null != this.BandLabels) {
                    // Rounds the plot X to the nearest band and clamps it to the label range.
                    // Example: 3.6 gives 4, and -2 gives 0.
                    int band = (int)Math.Max(0d, Math.Min(Math.Round(e.Plot1.X), this.BandLabels.Count - 1));
                    var info = "F=" + this.BandLabels[band] + "Hz";
                    NumberedPoint reference = null;
                    foreach (NumberedPoint point in this.BandLevels.Keys) {
                        if (point.Number == this.ReferenceNumber) {
                            reference = point;
                            break;
                        }
                    }
                    // The plus sign is added only for non-negative relative values; negative
                    // values already format with a minus.
                    string sign = null == reference || e.Plot1.Y < 0 ? string.Empty : "+";
                    info += $" | {sign}{e.Plot1.Y.ToString("0.0")}dB";
                    this?.HoverInfoHandler?.Invoke(true, info);
                }
                else {
                    this?.HoverInfoHandler?.Invoke(false, string.Empty);

                    // The hand cursor marks the title as clickable, matching the press handling
                    // above.
                    if (e.ChartArea == ChartMouseAction.Title) {
                        this.Cursor = Cursors.Hand;
                    }
                }
            }
            } catch{}
        }

        private void OnMouseLeaveChart(object sender, EventArgs e)
        {
            try {
            this?.HoverInfoHandler?.Invoke(false, string.Empty);
            } catch{}
        }

        /// <summary>
        /// The static settings and theme events are detached even when disposing is false, so those
        /// events stop referring to this chart.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MainForm.Settings2.PropertyChanged -= this.OnSettingsChanged;
            ThemeManager.CurrentTheme.ThemeChanged -= this.OnThemeChanged;
            this.Load -= this.OnChartLoad;
            this.pairTracker.Changed -= this.OnPairsChanged;

            if (disposing && null != this.components) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Both layers use Plot1. Only dataLayer paints the curves and carries the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrequencyChart));
            this.dataLayer = new LayerForChart(this.components);
            this.overlayLayer = new LayerForChart(this.components);
            this.SuspendLayout();

            this.dataLayer.LayerType = LayerType.Plot1;
            this.dataLayer.LayerPaint += this.OnPaintLayer;
            this.overlayLayer.LayerType = LayerType.Plot1;

            resources.ApplyResources(this, "$this");
            this.PlotBackColor = Color.FromArgb(0, 0, 0, 0);
            this.AxisPenColor = Color.FromArgb(0, 0, 0, 0);
            this.ShowGrid = true;
            this.GridColor = SystemColors.ControlText;
            this.GridLayer = this.dataLayer;
            this.Layers.Add(this.dataLayer);
            this.Layers.Add(this.overlayLayer);
            this.Name = "FrequencyView";
            this.MouseAction += this.OnChartMouse;
            this.MouseLeave += this.OnMouseLeaveChart;
            this.ResumeLayout(false);
        }
    }
}
