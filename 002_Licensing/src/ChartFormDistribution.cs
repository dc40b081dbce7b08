/*
 * Two dockable chart panes that share one pattern: each renders a chart, exports it through an
 * ImageCallback or copies it watermarked to the clipboard, and reports hover text through a
 * ValueValidatedHandler status sink. DistributionView holds a raw and an active EnergyHistogram,
 * rebuilds the shown histogram from them with width, threshold and range read from
 * MainForm.Settings2 when those settings change, and lets the mouse wheel step through a sorted
 * list of class widths. FrequencyResponseView watches a SoundScene and a SelectionTracker, swaps
 * the chart for a message label while sources or receivers are missing, and keeps an overlay
 * pinned near its top-right corner. Both attach theme and settings or scene handlers in the
 * constructor and detach them in Dispose.
 */
using Charting;
using s4dti;
using s4fgi;
using System;
using System.Collections.Generic;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace Licensing
{
    /// <summary>
    /// Shows the distribution histogram with an info panel that docks right or bottom depending on
    /// width; callers feed data through SetDistribution or ResetDistribution.
    /// </summary>
    internal class DistributionView : DockContent, IImageSource
    {
        /// <summary>
        /// AutoScrollMinSize as applied from the designer resources, restored whenever data is
        /// present and replaced by an empty size when it is not.
        /// </summary>
        private readonly Size scrollMinSize;
        /// <summary>
        /// Theme paints are fetched once in the constructor; ChangeTheme reads their Color on each
        /// call, so a theme change picks up new values without fetching them again.
        /// </summary>
        readonly IPaint syncForeColor;
        readonly IPaint syncBackgroundColor;
        readonly IPaint syncGridForecolor;
        readonly IPaint syncAxesColor;
        readonly IPaint syncAxesCaptionsColor;
        readonly IPaint syncAxesLabelsColor;
        readonly IPaint syncGridColor;
        /// <summary>
        /// Unfiltered histogram as last passed to SetDistribution; its bin count decides whether
        /// the chart or the empty-state label is shown.
        /// </summary>
        EnergyHistogram rawDistribution;
        /// <summary>
        /// Histogram restricted to mapping areas, used instead of the raw one only when the
        /// DistributionMappingAreasOnly setting is on and this is non-null.
        /// </summary>
        EnergyHistogram activeDistribution;
        /// <summary>
        /// Lazily parsed, ascending list of allowed class widths; filled on first read and kept for
        /// the life of the view.
        /// </summary>
        List<int> classWidths;
        ImageCallback exportPictureCallback;
        ValueValidatedHandler statusSink;
        System.ComponentModel.IContainer components;
        DistributionChart chart2DDistributionGraph1;
        InfoPanel panelDistributionInfo1;
        System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exportPictureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyPictureToClipboardToolStripMenuItem;
        public DistributionView()
        {
            this.syncForeColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.syncBackgroundColor = ThemeManager.CurrentTheme.GetColor("Charts_BackroundColor");
            this.syncGridForecolor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.syncAxesColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.syncAxesCaptionsColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.syncAxesLabelsColor = ThemeManager.CurrentTheme.GetColor("Charts_ForegroundColor");
            this.syncGridColor = ThemeManager.CurrentTheme.GetColor("Grid_Color");
            // Chart, panel and menu items exist only after this call, so every line below that
            // touches them must stay after it.
            this.InitializeComponent();
            this.copyPictureToClipboardToolStripMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelCopyPictureToClipboard;
            this.exportPictureToolStripMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelExportPicture;
            // Hands the panel the same list instance, parsing the settings string now if this is
            // the first access.
            this.panelDistributionInfo1.ClassWidths = this.DistributionClassWidths;
            MainForm.Settings2.PropertyChanged += this.OnProjectSettingsPropertyChanged;
            // Captured after InitializeComponent so it holds the value applied from resources
            // rather than the control default.
            scrollMinSize = this.AutoScrollMinSize;
            ThemeManager.CurrentTheme.ThemeChanged += this.OnThemeChanged;
            this.ChangeTheme();
        }
        public ImageCallback ExportPictureCallback
        {
            get
            {
                return exportPictureCallback;
            }
            set
            {
                exportPictureCallback = value;
            }
        }
        public ValueValidatedHandler StatusSink
        {
            get
            {
                return statusSink;
            }
            set
            {
                statusSink = value;
            }
        }
        /// <summary>
        /// The setter returns early when the dock side is unchanged, so repeated resize events do
        /// not reassign Dock.
        /// </summary>
        public bool DistributionInfoOnRight
        {
            get
            {
                return panelDistributionInfo1.Dock == System.Windows.Forms.DockStyle.Right;
            }
            set
            {
                if (value == this.DistributionInfoOnRight) return;

                panelDistributionInfo1.Dock = value ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Bottom;
            }
        }
        public Charting.ColorSpectrum BarStyle
        {
            get
            {
                return chart2DDistributionGraph1.ColorMapping;
            }
            set
            {
                chart2DDistributionGraph1.ColorMapping = value;
            }
        }
        public EnergyHistogram ActiveDistribution
        {
            get
            {
                return activeDistribution;
            }
        }
        public EnergyHistogram RawDistribution
        {
            get
            {
                return rawDistribution;
            }
        }
        /// <summary>
        /// Builds the list from the semicolon-separated settings string: for "20;5;x;10" the
        /// unparsable x is skipped and the result is 5, 10, 20. An empty or wholly unparsable
        /// string yields the single width 10.
        /// </summary>
        internal List<int> DistributionClassWidths
        {
            get
            {
                // Cached: later edits to the settings string are not re-read by this view.
                if (classWidths != null) return classWidths;

                classWidths = new List<int>();
                foreach (string s in MainForm.Settings2.DistributionClassWidths.Split(';'))
                {
                    try
                    {
                        int width = int.Parse(s);
                        classWidths.Add(width);
                    }
                    catch { }
                }
                if (classWidths.Count == 0)
                {
                    classWidths.Add(10);
                }
                else
                {
                    classWidths.Sort();
                }

                return classWidths;
            }
        }
        /// <summary>
        /// True only when a raw histogram has been set and has at least one bin; the active
        /// histogram is not consulted.
        /// </summary>
        public bool HasData()
        {
            return rawDistribution != null && rawDistribution.BinCount != 0;
        }
        public System.Drawing.Bitmap CaptureImage()
        {
            return this.CaptureImageSized(chart2DDistributionGraph1.Width, chart2DDistributionGraph1.Height);
        }
        public System.Drawing.Bitmap CaptureImageSized(int width, int height)
        {
            return chart2DDistributionGraph1.RenderBitmap(width, height);
        }
        /// <summary>
        /// Clears both sources and the chart data, then RefreshDistributionData hides chart and
        /// panel and shows the empty-state label.
        /// </summary>
        public void ResetDistribution()
        {
            rawDistribution = null;
            activeDistribution = null;
            chart2DDistributionGraph1.Data = null;
            panelDistributionInfo1.Histogram = null;
            this.RefreshDistributionData();
        }
        /// <summary>
        /// Stores both histograms, derives the shown one via CreateDistribution and gives the panel
        /// the same instance the chart draws, so the two stay in step.
        /// </summary>
        public void SetDistribution(EnergyHistogram distribution, EnergyHistogram mappingAreas)
        {
            rawDistribution = distribution;
            activeDistribution = mappingAreas;
            chart2DDistributionGraph1.Data = this.CreateDistribution();
            panelDistributionInfo1.Histogram = chart2DDistributionGraph1.Data;
            this.RefreshDistributionData();
        }
        protected override void OnDockStateChanged(EventArgs e)
        {
            base.OnDockStateChanged(e);
            this.PerformLayout();
        }
        /// <summary>
        /// DockPanelSuite stores this name when saving a layout and uses it to match the pane on
        /// restore, so it must stay stable.
        /// </summary>
        protected override string GetPersistString()
        {
            return "Distribution";
        }
        /// <summary>
        /// Copies current theme colors into the chart; runs once from the constructor and again on
        /// each theme change.
        /// </summary>
        void ChangeTheme()
        {
            chart2DDistributionGraph1.GridColor = syncGridColor.Color;
            chart2DDistributionGraph1.ForeColor = syncForeColor.Color;
            chart2DDistributionGraph1.PlotBackColor = syncBackgroundColor.Color;
            chart2DDistributionGraph1.AxisPenColor = syncGridForecolor.Color;
            chart2DDistributionGraph1.AxisTextColor = syncAxesColor.Color;
            chart2DDistributionGraph1.XAxis.CaptionColor = syncAxesCaptionsColor.Color;
            chart2DDistributionGraph1.LeftYAxis.CaptionColor = syncAxesLabelsColor.Color;
            this.Invalidate();
        }
        void OnThemeChanged()
        {
            this.ChangeTheme();
        }
        /// <summary>
        /// Only class width and mapping-area toggles rebuild the histogram; other settings changes
        /// are ignored. The rebuild does not call RefreshDistributionData, so visibility stays as
        /// last set.
        /// </summary>
        void OnProjectSettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "DistributionClassWidth" && e.PropertyName != "DistributionMappingAreasOnly") return;

            chart2DDistributionGraph1.Data = this.CreateDistribution();
            panelDistributionInfo1.Histogram = chart2DDistributionGraph1.Data;
        }
        /// <summary>
        /// Maps a plot point to a bin: x divided by the bin width in Data.Delay and rounded, e.g. x
        /// = 3.2 with width 0.5 gives 6.4 and bin 6. The point counts as on a bar when that bin's
        /// value is at least y.
        /// </summary>
        void GetClassAtPoint(float x, float y, out int classIndex, out bool isValidClassIndex)
        {
            try
            {
                classIndex = (int)Math.Round(x / chart2DDistributionGraph1.Data.Delay);
                isValidClassIndex = chart2DDistributionGraph1.Data.Bins[classIndex] >= y;
            }
            catch
            {
                // Any failure, such as null Data or an index outside Bins, reports no bin as
                // int.MinValue, the same marker value the chart starts with.
                classIndex = int.MinValue;
                isValidClassIndex = false;
            }
        }
        /// <summary>
        /// Handles every chart mouse action, not only presses: it sets the cursor, steps the class
        /// width on wheel, toggles value labels on a single left click over a bar, moves the marker
        /// and updates the status text.
        /// </summary>
        void OnChartMouseDown(object sender, ChartMouseEventArgs e)
        {
            // Resets the cursor to Cross in the plot area or Default elsewhere; the plot-area
            // branch below may then switch it to Hand.
            this.OnChartMouseMove(e);

            // Stays int.MinValue outside the plot area, which clears the marker and the status
            // text below.
            int classIndex = int.MinValue;

            if (e.ChartArea == ChartMouseAction.PlotArea)
            {
                if (e.State == ChartMouseButtonState.Wheel)
                {
                    this.OnChangeClassWidth(e);
                }
                bool isValidClassIndex;
                this.GetClassAtPoint(e.Plot1.X, e.Plot1.Y, out classIndex, out isValidClassIndex);

                chart2DDistributionGraph1.Cursor = isValidClassIndex ? System.Windows.Forms.Cursors.Hand : System.Windows.Forms.Cursors.Cross;
                // A label toggles only for a single left click on a bar, and only when the chart
                // has a label list to edit.
                if (isValidClassIndex && e.State == ChartMouseButtonState.Down && e.MouseArgs.Button == System.Windows.Forms.MouseButtons.Left && e.MouseArgs.Clicks == 1 && chart2DDistributionGraph1.LabelPositions != null)
                {
                    // Labels are keyed by the bin's x value, e.g. bin 6 at width 0.5 gives 3.0;
                    // the same bin always yields the same product, so a second click removes it.
                    float classAt = classIndex * chart2DDistributionGraph1.Data.Delay;
                    if (chart2DDistributionGraph1.LabelPositions.Contains(classAt))
                    {
                        chart2DDistributionGraph1.LabelPositions.Remove(classAt);
                    }
                    else
                    {
                        chart2DDistributionGraph1.LabelPositions.Add(classAt);
                    }
                    chart2DDistributionGraph1.Invalidate();
                }
            }

            // Invalidates only when the marker moves, so mouse moves within one bin cause no
            // repaint.
            if (chart2DDistributionGraph1.MarkerIndex != classIndex)
            {
                chart2DDistributionGraph1.MarkerIndex = classIndex;
                chart2DDistributionGraph1.Invalidate();
            }
            this.ShowMousePositionInfo(classIndex);
        }
        /// <summary>
        /// Sends the hovered bin's level and share to the status sink, or false with empty text
        /// when no bin is hovered or the lookup fails.
        /// </summary>
        void ShowMousePositionInfo(int classIndex)
        {
            if (StatusSink == null) return;

            try
            {
                if (classIndex > int.MinValue)
                {
                    // Whole-dB widths print X without decimals and finer widths with one: bin 7 at
                    // width 0.5 prints X=3.5 dB.
                    string newInfo = string.Format(chart2DDistributionGraph1.Data.Delay >= 1.0f ? "X={0:F0} dB  Y={1:F1}%" : "X={0:F1} dB  Y={1:F1}%", classIndex * chart2DDistributionGraph1.Data.Delay, chart2DDistributionGraph1.Data.Bins[classIndex]);
                    StatusSink(true, newInfo);
                }
                else
                {
                    StatusSink(false, "");
                }
            }
            catch
            {
                StatusSink(false, "");
            }
        }
        /// <summary>
        /// Wheel up picks the next smaller width, wheel down the next larger, clamped at the ends:
        /// in 5, 10, 20 with current 10, up gives 5 and down gives 20. A current width not in the
        /// list gives index -1, and both directions then land on the first entry.
        /// </summary>
        void OnChangeClassWidth(ChartMouseEventArgs e)
        {
            int index = this.DistributionClassWidths.IndexOf(MainForm.Settings2.DistributionClassWidth);
            index = (e.MouseArgs.Delta > 0)
                ? Math.Max(0, index - 1)
                : Math.Min(this.DistributionClassWidths.Count - 1, index + 1);

            // The chart is rebuilt through OnProjectSettingsPropertyChanged when the settings
            // raise PropertyChanged for this property.
            MainForm.Settings2.DistributionClassWidth = this.DistributionClassWidths[index];
        }
        void OnChartMouseMove(ChartMouseEventArgs e)
        {
            chart2DDistributionGraph1.Cursor = e.ChartArea == ChartMouseAction.PlotArea
                ? System.Windows.Forms.Cursors.Cross
                : System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Picks the source, the active histogram when mapping-areas-only is on and one is set,
        /// else the raw one, then rebins it. The width setting is scaled by 0.1, so 10 gives bins
        /// 1.0 wide and 5 gives 0.5. Relative mapping clips to the relative dB range; otherwise the
        /// data is only resampled. Returns null when no source is set.
        /// </summary>
        EnergyHistogram CreateDistribution()
        {
            EnergyHistogram distribution = null;
            // With no active histogram this falls through to the raw one even when
            // mapping-areas-only is on.
            if (MainForm.Settings2.DistributionMappingAreasOnly && this.activeDistribution != null)
            {
                if (MainForm.Settings2.MappingSettingsRelative)
                {
                    distribution = EnergyHistogram.CreateClipped(0.1f * MainForm.Settings2.DistributionClassWidth, MainForm.Settings2.DistributionThreshold, this.activeDistribution, (float)MainForm.Settings2.MappingSettingsRelativeRangeDb);
                }
                else
                {
                    distribution = EnergyHistogram.CreateResampled(0.1f * MainForm.Settings2.DistributionClassWidth, MainForm.Settings2.DistributionThreshold, this.activeDistribution);
                }

                return distribution;
            }

            if (this.rawDistribution != null)
            {
                if (MainForm.Settings2.MappingSettingsRelative)
                {
                    distribution = EnergyHistogram.CreateClipped(0.1f * MainForm.Settings2.DistributionClassWidth, MainForm.Settings2.DistributionThreshold, this.rawDistribution, (float)MainForm.Settings2.MappingSettingsRelativeRangeDb);
                }
                else
                {
                    distribution = EnergyHistogram.CreateResampled(0.1f * MainForm.Settings2.DistributionClassWidth, MainForm.Settings2.DistributionThreshold, this.rawDistribution);
                }
            }

            return distribution;
        }
        /// <summary>
        /// Docks the info panel right when the pane is more than twice the panel's default width,
        /// else at the bottom: with a default of 200, a width of 401 docks right and 400 docks
        /// bottom.
        /// </summary>
        void DockContentDistribution_Resize(object sender, EventArgs e)
        {
            this.DistributionInfoOnRight = this.Width > 2 * panelDistributionInfo1.DefaultWidth;
        }
        /// <summary>
        /// Visibility depends on the raw histogram alone, the same test HasData uses.
        /// </summary>
        void RefreshDistributionData()
        {
            bool noDistribution = rawDistribution == null || rawDistribution.BinCount == 0;

            chart2DDistributionGraph1.Visible = !noDistribution;
            panelDistributionInfo1.Visible = !noDistribution;
            label1.Visible = noDistribution;

            // An empty minimum size turns scrolling off while only the label is shown.
            this.AutoScrollMinSize = noDistribution ? System.Drawing.Size.Empty : scrollMinSize;
        }
        /// <summary>
        /// Runs after construction, so data set earlier is reflected, and replaces the designer's
        /// axis captions with localized strings.
        /// </summary>
        void DockContentDistribution_Load(object sender, EventArgs e)
        {
            this.RefreshDistributionData();

            chart2DDistributionGraph1.XAxisLabel = BRASATRA.Focus.Strings.CaptionLevelDb;
            chart2DDistributionGraph1.YAxisLabel = BRASATRA.Focus.Strings.CaptionDistributionPercent;
        }
        /// <summary>
        /// The bitmap goes to the callback without a watermark; only the clipboard copy gets one.
        /// </summary>
        void exportPictureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ExportPictureCallback != null)
            {
                ExportPictureCallback(this.CaptureImage());
            }
        }
        /// <summary>
        /// The watermark is drawn into the captured bitmap before it is placed on the clipboard.
        /// </summary>
        void copyPictureToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bitmap image = this.CaptureImage();
            MainForm.DrawWatermark(image);
            System.Windows.Forms.Clipboard.SetImage(image);
        }
        /// <summary>
        /// Builds a fresh histogram from current settings on each call; it is a different instance
        /// from the one the chart holds.
        /// </summary>
        internal EnergyHistogram GetDistribution()
        {
            return this.CreateDistribution();
        }
        /// <summary>
        /// Clears the hover marker when the pointer leaves the chart; the status text is left as it
        /// was.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            chart2DDistributionGraph1.MarkerIndex = int.MinValue;
            chart2DDistributionGraph1.Invalidate();
        }
        /// <summary>
        /// Settings and theme outlive this view, so their handlers are removed here; left attached,
        /// they would keep the view referenced and keep calling into it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MainForm.Settings2.PropertyChanged -= this.OnProjectSettingsPropertyChanged;
            ThemeManager.CurrentTheme.ThemeChanged -= this.OnThemeChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Designer code: sets HideOnClose so closing hides the pane instead of destroying it,
        /// wires the chart's MouseAction and MouseLeave and the form's Load and Resize events, and
        /// loads LabelPositions from resources.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DistributionView));
            Charting.Axis chartAxis1 = new Charting.Axis();
            Charting.Axis chartAxis2 = new Charting.Axis();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyPictureToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chart2DDistributionGraph1 = new DistributionChart();
            this.panelDistributionInfo1 = new InfoPanel();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportPictureToolStripMenuItem,
            this.copyPictureToClipboardToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // exportPictureToolStripMenuItem
            // 
            this.exportPictureToolStripMenuItem.Name = "exportPictureToolStripMenuItem";
            resources.ApplyResources(this.exportPictureToolStripMenuItem, "exportPictureToolStripMenuItem");
            this.exportPictureToolStripMenuItem.Click += new System.EventHandler(this.exportPictureToolStripMenuItem_Click);
            // 
            // copyPictureToClipboardToolStripMenuItem
            // 
            this.copyPictureToClipboardToolStripMenuItem.Name = "copyPictureToClipboardToolStripMenuItem";
            resources.ApplyResources(this.copyPictureToClipboardToolStripMenuItem, "copyPictureToClipboardToolStripMenuItem");
            this.copyPictureToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyPictureToClipboardToolStripMenuItem_Click);
            // 
            // chart2DDistributionGraph1
            // 
            resources.ApplyResources(this.chart2DDistributionGraph1, "chart2DDistributionGraph1");
            this.chart2DDistributionGraph1.AxisPenColor = System.Drawing.Color.Black;
            this.chart2DDistributionGraph1.AxisTextColor = System.Drawing.Color.Black;
            chartAxis1.Caption = "SPL [dB]";
            chartAxis1.CaptionColor = System.Drawing.Color.Black;
            chartAxis1.ShowGridLines = true;
            this.chart2DDistributionGraph1.XAxis = chartAxis1;
            chartAxis2.Caption = "Distribution [%]";
            chartAxis2.CaptionColor = System.Drawing.Color.Black;
            chartAxis2.ShowGridLines = true;
            this.chart2DDistributionGraph1.LeftYAxis = chartAxis2;
            this.chart2DDistributionGraph1.PlotBackColor = System.Drawing.Color.White;
            this.chart2DDistributionGraph1.YAxisLabel = "Distribution [%]";
            this.chart2DDistributionGraph1.XAxisLabel = "SPL [dB]";
            this.chart2DDistributionGraph1.ChartMargin = new System.Windows.Forms.Padding(5, 10, 10, 5);
            this.chart2DDistributionGraph1.ColorMapping = null;
            this.chart2DDistributionGraph1.ContextMenuStrip = this.contextMenuStrip1;
            this.chart2DDistributionGraph1.Data = null;
            this.chart2DDistributionGraph1.MarkerIndex = int.MinValue;
            this.chart2DDistributionGraph1.Name = "chart2DDistributionGraph1";
            this.chart2DDistributionGraph1.BandOffset = 0;
            this.chart2DDistributionGraph1.LabelPositions = ((System.Collections.Generic.List<float>)(resources.GetObject("chart2DDistributionGraph1.ShowsValue")));
            this.chart2DDistributionGraph1.MouseAction += new LayerMovedHandler(this.OnChartMouseDown);
            this.chart2DDistributionGraph1.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            // 
            // panelDistributionInfo1
            // 
            resources.ApplyResources(this.panelDistributionInfo1, "panelDistributionInfo1");
            this.panelDistributionInfo1.Histogram = null;
            this.panelDistributionInfo1.ClassWidths = null;
            this.panelDistributionInfo1.Name = "panelDistributionInfo1";
            // 
            // DistributionView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chart2DDistributionGraph1);
            this.Controls.Add(this.panelDistributionInfo1);
            this.HideOnClose = true;
            this.Name = "DockContentDistribution";
            this.Load += new System.EventHandler(this.DockContentDistribution_Load);
            this.Resize += new System.EventHandler(this.DockContentDistribution_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Shows the frequency response chart for the scene, with an overlay from
    /// ReceiverOverlayPresenter and a message label that replaces the chart while there are no
    /// sources, no active sources or no receivers.
    /// </summary>
    internal class FrequencyResponseView : DockContent, IImageSource
    {
        readonly SoundScene soundScene;
        readonly IPairTracker pairTracker;
        readonly IChangeNotifier changeNotifier;
        readonly SelectionTracker selectionTracker;
        readonly ReceiverOverlayPresenter presenter;
        OverlayView overlayView;
        ValueValidatedHandler statusSink;
        public ImageCallback ExportPictureCallback;

        /// <summary>
        /// Determines if the message label was already added.
        /// </summary>
        bool eventControlsAdded;

        System.ComponentModel.IContainer components;
        internal FrequencyChart frequencyView;
        private System.Windows.Forms.Label labelMessage;
        System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exportPictureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyPictureToClipboardToolStripMenuItem;

        public ValueValidatedHandler StatusSink
        {
            get
            {
                return statusSink;
            }
            set
            {
                statusSink = value;
            }
        }

        public FrequencyResponseView(SoundScene soundScene, IPairTracker pairTracker, IChangeNotifier changeNotifier)
        {
            // These two must be set before InitializeComponent, which passes them to the
            // FrequencyChart constructor.
            this.pairTracker = pairTracker;
            this.changeNotifier = changeNotifier;
            this.InitializeComponent();

            this.copyPictureToClipboardToolStripMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelCopyPictureToClipboard;
            this.exportPictureToolStripMenuItem.Text = BRASATRA.Focus.Strings.CommonLabelExportPicture;

            // Chart hover text goes through SetStatus, so a StatusSink assigned after construction
            // still receives it.
            frequencyView.HoverInfoHandler = new ValueValidatedHandler(this.SetStatus);
            frequencyView.TopMarginPixels = 25f;
            this.soundScene = soundScene;
            this.soundScene.SelectionChanged += new ItemEventHandler(this.OnChangedSettings);
            this.soundScene.ZoneChanged += new Action<object, ChangeStatus>(this.OnChangedSettings);
            // Scene must be assigned before RefreshVisibility, which reads the scene's sources and
            // receivers through the chart.
            frequencyView.Scene = this.soundScene;
            this.RefreshVisibility();

            selectionTracker = new SelectionTracker(this.soundScene, false);
            selectionTracker.Changed += this.OnChanged;
            selectionTracker.Cleared += this.OnSelectionCleared;
            presenter = new ReceiverOverlayPresenter(this.soundScene, selectionTracker, LoadState.Loaded);
            presenter.Invalidated += this.OnPerformActionInvalidate;
            // The presenter's view is placed into the control list; SetFrequencyData relies on the
            // control order left by the lines above.
            this.SetFrequencyData(presenter.GetView() as OverlayView);
            ThemeManager.CurrentTheme.ThemeChanged += this.OnThemeChanged;
            StaticState.ActiveDocument = this;
        }

        /// <summary>
        /// Shows the message for the first missing prerequisite, checked in order: no sources, no
        /// active sources, no receivers; only when all are present is the chart shown.
        /// </summary>
        public void RefreshVisibility()
        {
            // The designer parents the label inside the chart; adding it to this form's controls
            // on the first call moves it here, since a control has one parent.
            if (!eventControlsAdded)
            {
                eventControlsAdded = true;
                this.Controls.Add(labelMessage);
            }

            if (frequencyView.Scene.SoundSourceItems.Count == 0)
            {
                labelMessage.Text = BRASATRA.Focus.Strings.LabelNoSoundSources;
                labelMessage.Visible = true;
                frequencyView.Visible = false;
                return;
            }
            if (!soundScene.HasSoundSources())
            {
                labelMessage.Text = BRASATRA.Focus.Strings.LabelNoActiveSoundSources;
                labelMessage.Visible = true;
                frequencyView.Visible = false;
                return;
            }

            if (frequencyView.Scene.Receivers.Count == 0)
            {
                labelMessage.Text = BRASATRA.Focus.Strings.LabelNoReceivers;
                labelMessage.Visible = true;
                frequencyView.Visible = false;
                return;
            }
            labelMessage.Visible = false;
            frequencyView.Visible = true;
        }

        /// <summary>
        /// Mirrors the three checks RefreshVisibility makes before it shows the chart.
        /// </summary>
        public bool HasData()
        {
            return frequencyView.Scene.SoundSourceItems.Count > 0 && soundScene.HasSoundSources() && frequencyView.Scene.Receivers.Count > 0;
        }

        public System.Drawing.Bitmap CaptureImage()
        {
            return this.CaptureImageSized(frequencyView.Width, frequencyView.Height);
        }

        public System.Drawing.Bitmap CaptureImageSized(int width, int height)
        {
            return frequencyView.RenderBitmap(width, height);
        }

        protected override string GetPersistString()
        {
            return "FrequencyResponse";
        }

        /// <summary>
        /// Removes control 0, then adds the overlay and re-adds the chart, so the overlay comes
        /// before the chart in the list and draws above it. From the constructor, control 0 is the
        /// chart, since RefreshVisibility has appended the label after it.
        /// </summary>
        internal void SetFrequencyData(OverlayView overlayView)
        {
            this.overlayView = overlayView;
            // Positions the overlay from the current width before it is added.
            this.UpdateOverlayPosition();
            this.SuspendLayout();
            this.Controls.RemoveAt(0);
            this.Controls.Add(this.overlayView as System.Windows.Forms.UserControl);
            this.Controls.Add(frequencyView);
            this.ResumeLayout();
        }

        /// <summary>
        /// Redraws the pane at once whenever the presenter reports its view as stale.
        /// </summary>
        void OnPerformActionInvalidate()
        {
            this.Refresh();
        }

        /// <summary>
        /// Sets the chart's reference: 0 when the tracker reports a selection, otherwise the Number
        /// of the receiver whose stored value equals the tracker's current id, and -1 when none
        /// matches. If several match, the last one wins.
        /// </summary>
        void OnChanged()
        {
            int iterator = -1;
            if (selectionTracker.IsSelected)
            {
                iterator = 0;
            }
            else
            {
                foreach (NumberedPoint item in soundScene.Receivers)
                {
                    if (item.Store.Value == selectionTracker.CurrentId)
                    {
                        iterator = item.Number;
                    }
                }
            }

            frequencyView.ReferenceNumber = iterator;
        }

        /// <summary>
        /// Uses the tracker's current id directly as the reference number, cast to int.
        /// </summary>
        void OnSelectionCleared()
        {
            frequencyView.ReferenceNumber = (int)selectionTracker.CurrentId;
        }

        /// <summary>
        /// Two overloads so each scene event's delegate type has a handler; both only re-evaluate
        /// whether chart or message is shown.
        /// </summary>
        void OnChangedSettings(object sender, ChangeStatus e)
        {
            this.RefreshVisibility();
        }

        void OnChangedSettings(object sender, TargetState e)
        {
            this.RefreshVisibility();
        }

        internal void ResetView()
        {
            frequencyView.Redraw();
        }

        void exportPictureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ExportPictureCallback != null)
            {
                ExportPictureCallback(this.CaptureImage());
            }
        }

        void copyPictureToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Bitmap image = this.CaptureImage();
            MainForm.DrawWatermark(image);
            System.Windows.Forms.Clipboard.SetImage(image);
        }

        /// <summary>
        /// A theme change re-runs the visibility check and repaints; chart colors are not
        /// reassigned here.
        /// </summary>
        void OnThemeChanged()
        {
            this.RefreshVisibility();
            this.Invalidate();
        }

        /// <summary>
        /// Pins the overlay 11 pixels in from the right edge and 11 down from the top; does nothing
        /// before an overlay is set.
        /// </summary>
        void UpdateOverlayPosition()
        {
            if (overlayView != null)
            {
                overlayView.Position = new Tuple<int, int>(this.Width - 11, 11);
            }
        }

        void OnSizeChanged(object sender, EventArgs e)
        {
            this.UpdateOverlayPosition();
        }

        /// <summary>
        /// Removing with a new delegate works because delegates with the same target and method
        /// compare equal. Scene, tracker, presenter and theme are external, so handlers left
        /// attached would keep this pane reachable and receiving events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.soundScene.SelectionChanged -= new ItemEventHandler(this.OnChangedSettings);
            this.soundScene.ZoneChanged -= new Action<object, ChangeStatus>(this.OnChangedSettings);
            selectionTracker.Changed -= this.OnChanged;
            selectionTracker.Cleared -= this.OnSelectionCleared;
            presenter.Invalidated -= this.OnPerformActionInvalidate;
            ThemeManager.CurrentTheme.ThemeChanged -= this.OnThemeChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer code: builds the chart with the pair tracker and change notifier, puts the
        /// message label inside the chart, sets HideOnClose and wires Resize so the overlay stays
        /// placed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrequencyResponseView));
            Charting.Axis chartAxis1 = new Charting.Axis();
            Charting.Axis chartAxis2 = new Charting.Axis();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportPictureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyPictureToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frequencyView = new FrequencyChart(this.pairTracker, this.changeNotifier);
            this.labelMessage = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.frequencyView.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportPictureToolStripMenuItem,
            this.copyPictureToClipboardToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // exportPictureToolStripMenuItem
            // 
            this.exportPictureToolStripMenuItem.Name = "exportPictureToolStripMenuItem";
            resources.ApplyResources(this.exportPictureToolStripMenuItem, "exportPictureToolStripMenuItem");
            this.exportPictureToolStripMenuItem.Click += new System.EventHandler(this.exportPictureToolStripMenuItem_Click);
            // 
            // copyPictureToClipboardToolStripMenuItem
            // 
            this.copyPictureToClipboardToolStripMenuItem.Name = "copyPictureToClipboardToolStripMenuItem";
            resources.ApplyResources(this.copyPictureToClipboardToolStripMenuItem, "copyPictureToClipboardToolStripMenuItem");
            this.copyPictureToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyPictureToClipboardToolStripMenuItem_Click);
            // 
            // frequencyView
            // 
            this.frequencyView.AxisPenColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.frequencyView.AxisTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            chartAxis1.Caption = "Frequency [Hz]";
            chartAxis1.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            chartAxis1.ShowGridLines = true;
            this.frequencyView.XAxis = chartAxis1;
            chartAxis2.Caption = "Level [dB]";
            chartAxis2.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            chartAxis2.ShowGridLines = true;
            chartAxis2.MinLabelWidthText = "888";
            this.frequencyView.LeftYAxis = chartAxis2;
            this.frequencyView.PlotBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.frequencyView.ChartMargin = new System.Windows.Forms.Padding(0, 6, 6, 0);
            this.frequencyView.ContextMenuStrip = this.contextMenuStrip1;
            this.frequencyView.Controls.Add(this.labelMessage);
            resources.ApplyResources(this.frequencyView, "frequencyView1");
            this.frequencyView.ShowGrid = true;
            this.frequencyView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.frequencyView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.frequencyView.Name = "frequencyView1";
            this.frequencyView.Scene = null;
            this.frequencyView.ReferenceNumber = 0;
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // FrequencyResponseView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.frequencyView);
            this.HideOnClose = true;
            this.Name = "DockContentFrequencyView";
            this.Resize += new System.EventHandler(this.OnSizeChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.frequencyView.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Forwards chart hover info to the status sink when one is set; otherwise the text is
        /// dropped.
        /// </summary>
        void SetStatus(bool valid, string text)
        {
            if (StatusSink != null)
            {
                StatusSink(valid, text);
            }
        }
    }
}
