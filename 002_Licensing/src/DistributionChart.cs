using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using S3.GUI;
using Charting;

namespace Licensing
{
    /// <summary>
    /// A control that displays a 2D graph.
    /// </summary>
    internal class DistributionChart : ChartControl
    {

        /// <summary>
        /// The index of the marked bin.
        /// </summary>
        private int markerIndex = int.MinValue;

        /// <summary>
        /// The color mapping.
        /// </summary>
        private Charting.ColorSpectrum colorMapping;

        /// <summary>
        /// The distribution.
        /// </summary>
        private EnergyHistogram distribution;

        /// <summary>
        /// The half width of the marked band.
        /// </summary>
        private int bandOffset;

        /// <summary>
        /// The positions whose values are labelled.
        /// </summary>
        private List<float> labelPositions;

        /// <summary>
        /// The container.
        /// </summary>
        private IContainer components;


        /// <summary>
        /// The main background layer
        /// </summary>
        private LayerForChart mainLayer;

        /// <summary>
        /// The 2D plot layer for the bars
        /// </summary>
        private LayerForChart barLayer;

        /// <summary>
        /// The 2D plot layer for the x-axis labels
        /// </summary>
        private LayerForChart labelLayer;

        /// <summary>
        /// The 2D plot layer for the band marker
        /// </summary>
        private LayerForChart markerLayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DistributionChart"/> class.
        /// </summary>
        public DistributionChart()
        {
            // Starts empty rather than null. PaintXLabels treats null and empty alike.
            this.labelPositions = new List<float>();
            this.distribution = null;

            // Create the main plot layer and add it to the plot as a background layer
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the label for the x axies
        /// </summary>
        public string XAxisLabel
        {
            get
            {
                return this.XAxis.Caption;
            }
            set
            {
                this.XAxis.Caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the label for the y axies
        /// </summary>
        public string YAxisLabel
        {
            get
            {
                return this.LeftYAxis.Caption;
            }
            set
            {
                this.LeftYAxis.Caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the labelled positions.
        /// </summary>
        public List<float> LabelPositions
        {
            get
            {
                return this.labelPositions;
            }
            set
            {
                this.labelPositions = value;
            }
        }

        /// <summary>
        /// Gets or sets the distribution.
        /// </summary>
        public EnergyHistogram Data
        {
            get
            {
                return this.distribution;
            }
            set
            {
                this.distribution = value;
                if (this.distribution != null)
                {
                    // update the y-axis
                    float maxval = float.MinValue;
                    // Length is used as the last bin index, not as a count. The loop includes it,
                    // so Bins must hold an entry at every index from Start through Length.
                    for (int i = this.distribution.Start; i <= this.distribution.Stop; i++)
                    {
                        maxval = Math.Max(maxval, this.distribution.Bins[i]);
                    }

                    // update the char.axis
                    this.SetXAxisTicks(null);
                    var labels = new List<AxisTickLabel>();
                    for (int i = this.distribution.Start; i <= this.distribution.Stop; i++)
                    {
                        TickPriorities labeltype = TickPriorities.Lowest;
                        // Flags accumulate. Every bin gets a tick line, even bins a short line,
                        // multiples of 4 a text label and multiples of 10 a thick line, so bin 20
                        // gets all four.
                        if (i % 2 == 0)
                        {
                            labeltype |= TickPriorities.Low;
                        }
                        if (i % 4 == 0)
                        {
                            labeltype |= TickPriorities.Medium;
                        }
                        if (i % 10 == 0)
                        {
                            labeltype |= TickPriorities.High;
                        }

                        var l = new AxisTickLabel(i * this.distribution.Delay, string.Format("{0}", i * this.distribution.Delay), labeltype);
                        labels.Add(l);
                    }

                    this.SetXAxisTicks(labels);

                    // update the axis ranges
                    this.XAxis.Minimum = this.distribution.Delay * (this.distribution.Start - 0.5f);
                    // Each bar is centred on i * BinWidth and spans half a bin either side, so
                    // with the minimum above the range reaches half a bin past both end bars. With
                    // BinWidth 2, Start 0 and Length 10 the x axis runs from -1 to 21.
                    this.XAxis.Maximum = this.distribution.Delay * (this.distribution.Stop + 0.5f);
                    this.LeftYAxis.Minimum = 0;
                    // Rounds the tallest bin plus about 3% headroom up to a multiple of 10. A peak
                    // of 42 gives ceil(4.326) = 5, so 50, and a peak of 97 gives 100, but a peak
                    // of exactly 100 gives 110.
                    this.LeftYAxis.Maximum = (float)(10 * Math.Ceiling(0.103f * maxval));

                    this.Invalidate(); // the chart rect is laid out again on paint
                }
                else
                {
                    // Axes and tick labels keep their last settings when the data is cleared. Only
                    // a repaint is requested.
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the marked bin.
        /// </summary>
        public int MarkerIndex
        {
            get
            {
                return this.markerIndex;
            }
            set
            {
                // No repaint is requested here. The new marked bin appears at the next repaint.
                this.markerIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the color mapping.
        /// </summary>
        public Charting.ColorSpectrum ColorMapping
        {
            get
            {
                return this.colorMapping;
            }
            set
            {
                this.colorMapping = value;
                // Repaints at once so the bars take the new colours.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the half width of the marked band.
        /// </summary>
        public int BandOffset
        {
            get
            {
                return this.bandOffset;
            }
            set
            {
                // As with MarkerIndex, no repaint is requested.
                this.bandOffset = value;
            }
        }

        /// <summary>
        /// Draws the coloured bars.
        /// </summary>
        /// <param name="obje">Calling object.</param>
        /// <param name="e">The <see cref="PaintContextArgs" /> instance containing the event data.</param>
        private void PaintBars(object obje, PaintContextArgs e)
        {
            try
            {
                // Without a colour map whose Minimum is strictly below Maximum nothing is drawn,
                // including the marked bin's outline.
                if (this.distribution == null || this.distribution.Bins.Count <= 0 || this.colorMapping == null || !(this.colorMapping.MinValue < this.colorMapping.MaxValue))
                {
                    return;
                }

                SolidBrush brush;
                using (var pen = new Pen(Color.Black))
                {
                    using (brush = new SolidBrush(Color.White))
                    {
                        for (int i = this.distribution.Start; i <= this.distribution.Stop; i++)
                        {
                            // A bar spans from half a bin left to half a bin right of i *
                            // BinWidth, and from zero up to the bin's value.
                            System.Drawing.Point p0 = e.Transform.TransformPoint(new PointF((i - 0.5f) * this.distribution.Delay, 0));
                            System.Drawing.Point p1 = e.Transform.TransformPoint(new PointF((i + 0.5f) * this.distribution.Delay, this.distribution.Bins[i]));

                            // In relative mode the colour is looked up at the bin's value shifted
                            // by the map's Offset.
                            if (MainForm.Settings2.MappingSettingsRelative)
                            {
                                brush.Color = this.colorMapping.GetColor(i * this.distribution.Delay + this.colorMapping.Offset);
                            }
                            else
                            {
                                brush.Color = this.colorMapping.GetColor(i * this.distribution.Delay);
                            }

                            // The transform may flip the y direction, so the corner is the minimum
                            // of the two points and the size is their absolute difference.
                            e.Canvas.FillRectangle(brush, Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Abs(p0.X - p1.X), Math.Abs(p0.Y - p1.Y));
                            e.Canvas.DrawRectangle(pen, Math.Min(p0.X, p1.X), Math.Min(p0.Y, p1.Y), Math.Abs(p0.X - p1.X), Math.Abs(p0.Y - p1.Y));
                        }

                        // draw a marker at the position
                        if (this.markerIndex >= this.distribution.Start && this.markerIndex <= this.distribution.Stop)
                        {
                            // Reached only when markerIndex lies in Start..Length. The initial
                            // int.MinValue marks no bin.
                            System.Drawing.Point p0 = e.Transform.TransformPoint(new PointF((this.markerIndex - 0.5f) * this.distribution.Delay, 0));
                            System.Drawing.Point p1 = e.Transform.TransformPoint(new PointF((this.markerIndex + 0.5f) * this.distribution.Delay, this.distribution.Bins[this.markerIndex]));

                            // Widens the box by one pixel on each side and lifts its top by one
                            // pixel, so the white outline sits just outside the bar's own black
                            // border. The bottom edge is left open at the baseline.
                            p0.X--;
                            p1.X++;
                            p1.Y--;

                            pen.Color = Color.White;
                            e.Canvas.DrawLine(pen, p0.X, p0.Y, p0.X, p1.Y);
                            e.Canvas.DrawLine(pen, p0.X, p1.Y, p1.X, p1.Y);
                            e.Canvas.DrawLine(pen, p1.X, p1.Y, p1.X, p0.Y);

                            // A second one-pixel step puts the black outline outside the white
                            // one.
                            p0.X--;
                            p1.X++;
                            p1.Y--;

                            pen.Color = Color.Black;
                            e.Canvas.DrawLine(pen, p0.X, p0.Y, p0.X, p1.Y);
                            e.Canvas.DrawLine(pen, p0.X, p1.Y, p1.X, p1.Y);
                            e.Canvas.DrawLine(pen, p1.X, p1.Y, p1.X, p0.Y);
                        }
                    }
                }
            }
            catch
            {
                // Any failure while painting the bars only requests another repaint.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Draws the vertical labels for the x-axis.
        /// </summary>
        /// <param name="obje">The object.</param>
        /// <param name="e">The <see cref="PaintContextArgs" /> instance containing the event data.</param>
        private void PaintXLabels(object obje, PaintContextArgs e)
        {
            try
            {
                if (this.labelPositions == null || this.labelPositions.Count <= 0 || this.distribution == null)
                {
                    // With nothing to label, the bottom margin falls back to the padding alone.
                    this.ChartMargin = new Padding(this.Padding.Left, this.Padding.Top, this.Padding.Right, this.Padding.Bottom);
                    return;
                }

                // Check if any marks should have the x label drawn
                int longestLabel = int.MinValue;
                for (int j = this.distribution.Start; j <= this.distribution.Stop; j++)
                {
                    float x = j * this.distribution.Delay;
                    // List.Contains compares floats exactly, so a position is labelled only when
                    // it equals j * BinWidth as computed here in float arithmetic.
                    if (this.labelPositions.Contains(x))
                    {
                        string lbl = string.Format("{0:F1}", this.distribution.Bins[j]);
                        longestLabel = Math.Max(longestLabel, Static.GetStringWidth(lbl, this.Font));
                    }
                }

                // determine the maximum size of the labels
                System.Drawing.Point p0 = e.Transform.TransformPoint(new PointF(0, 0));
                System.Drawing.Point p1 = e.Transform.TransformPoint(new PointF(this.distribution.Delay, 0));

                int labelWidth = p1.X - p0.X;
                // True when the widest label plus 2 pixels fits within one bin's pixel width. The
                // labels then need only one text line of height.
                bool drawVert = labelWidth > longestLabel + 2;
                // Starts from the extra bottom margin already in use, so the margin stays as it is
                // when neither layout fits.
                int maxh = this.ChartMargin.Bottom - this.Padding.Bottom;
                // Also false when no labelled position matched a bin, since longestLabel then
                // stays at int.MinValue.
                if (longestLabel > 0)
                {
                    if (drawVert)
                    {
                        maxh = Static.GetStringHeight("X", this.Font) + 2;
                    }
                    else if (Static.GetStringHeight("X", this.Font) < labelWidth - 2)
                    {
                        // Rotated labels need a bin wider than one text line, and they take the
                        // widest label's length plus 2 pixels of height.
                        maxh = longestLabel + 2;
                    }
                }

                // add the margin for the labels
                this.ChartMargin = new Padding(this.Padding.Left, this.Padding.Top, this.Padding.Right, this.Padding.Bottom + maxh);

                if (maxh <= this.ChartMargin.Bottom - this.Padding.Bottom)
                {
                    return;
                }

                // Draw the labels for all marks that fit
                for (int j = this.distribution.Start; j <= this.distribution.Stop; j++)
                {
                    float x = j * this.distribution.Delay;

                    if (this.labelPositions.Contains(x))
                    {
                        // get the label
                        string lbl = string.Format("{0:F1}", this.distribution.Bins[j]);

                        var size = e.Canvas.MeasureString(lbl, this.Font);
                        p0 = e.Transform.TransformPoint(new PointF(x - 0.5f * this.distribution.Delay, 0));
                        p1 = e.Transform.TransformPoint(new PointF(x + 0.5f * this.distribution.Delay, 0));

                        if (drawVert)
                        {
                            p0.X += 1;
                            p1.X -= 1;

                            var rect = new Rectangle(p0.X, this.ChartArea.Bottom - 1, p1.X - p0.X, (int)Math.Round(size.Height));
                            e.Canvas.FillRectangle(Brushes.White, rect);
                            e.Canvas.DrawRectangle(Pens.Black, rect);
                            e.Canvas.DrawString(lbl, this.Font, Brushes.Black, 0.5f * (p0.X + p1.X), this.ChartArea.Bottom, Static.StringFormatCenterTop);
                        }
                        else
                        {
                            GraphicsContainer oldstate = e.Canvas.BeginContainer();
                            e.Canvas.TranslateTransform(0.5f * (p0.X + p1.X), this.ChartArea.Bottom);
                            using (var brush = new SolidBrush(Color.FromArgb(200, Color.White)))
                            {
                                float lw = Math.Min(p1.X - p0.X, size.Height);
                                e.Canvas.FillRectangle(brush, -0.5f * lw, 0, lw, longestLabel);
                                e.Canvas.DrawRectangle(Pens.Black, -0.5f * lw, 0, lw, longestLabel);
                            }

                            e.Canvas.RotateTransform(270);
                            e.Canvas.DrawString(lbl, this.Font, Brushes.Black, 0, -1, Static.StringFormatRightCenter);
                            e.Canvas.EndContainer(oldstate);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws the x-axis marker.
        /// </summary>
        /// <param name="obje">Calling object.</param>
        /// <param name="e">The <see cref="PaintContextArgs"/> instance containing the event data.</param>
        private void PaintBandMarker(object obje, PaintContextArgs e)
        {
            try
            {
                if (this.distribution == null || this.distribution.Bins == null)
                {
                    return;
                }

                // draw marker
                PointF p_l = e.Transform.TransformPoint(new PointF(-this.bandOffset, 0));
                // The band runs from -bandOffset to +bandOffset in x-axis units, symmetric around
                // zero.
                PointF p_r = e.Transform.TransformPoint(new PointF(this.bandOffset, 0));
                float xl = p_l.X;
                float xr = p_r.X;
                // The band line sits 5 pixels above the baseline, halfway up the 10 pixel end
                // ticks.
                float y = p_l.Y - 5;

                // save clipping region
                Region oldclip = e.Canvas.Clip;
                // Restricts drawing to the plot area, so a band wider than the x range is cut off
                // at its edges.
                e.Canvas.SetClip(e.ClipRectangle);
                using (Pen pen = new Pen(Color.Black))
                {
                    using (SolidBrush brush = new SolidBrush(Color.Black))
                    {
                        e.Canvas.DrawLine(pen, xl, p_l.Y, xl, p_l.Y - 10);
                        e.Canvas.DrawLine(pen, xr, p_l.Y, xr, p_l.Y - 10);
                        e.Canvas.DrawLine(pen, xl, y, xr, y);

                        // Arrowheads are 6 pixels long and 6 pixels high, with their tips on the
                        // band ends.
                        e.Canvas.FillPolygon(brush, new[] { new PointF(xl, y), new PointF(xl + 6, y - 3), new PointF(xl + 6, y + 3) });
                        e.Canvas.FillPolygon(brush, new[] { new PointF(xr, y), new PointF(xr - 6, y - 3), new PointF(xr - 6, y + 3) });

                        // show the label
                        GraphicsContainer oldstate = e.Canvas.BeginContainer();
                        // CoveredFraction is a fraction, so 0.8734 shows as "87.3%".
                        string s = string.Format("{0:F1}%", 100 * this.distribution.CoveredFraction);
                        Size size = Static.GetStringSize(s, this.Font);
                        // The origin moves to the band's centre, 3 pixels below the line. The
                        // backing box and the bottom-centred text both extend upward from there.
                        e.Canvas.TranslateTransform(0.5f * (xl + xr), y + 3);
                        using (var mb = new SolidBrush(Color.FromArgb(220, Color.White)))
                        {
                            e.Canvas.FillRectangle(mb, new RectangleF(-(size.Width + 1) / 2, -size.Height, size.Width, size.Height));
                        }

                        e.Canvas.DrawString(s, this.Font, brush, 0, 0, Static.StringFormatCenterBottom);
                        e.Canvas.EndContainer(oldstate);
                    }
                }

                // reset clipping region
                e.Canvas.Clip = oldclip;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DistributionChart"/> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only
        /// unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The four layers were created with this container.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the plot layers and axes and adds the main plot layer as a background layer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();

            this.mainLayer = new LayerForChart(this.components);
            this.barLayer = new LayerForChart(this.components);
            this.labelLayer = new LayerForChart(this.components);
            this.markerLayer = new LayerForChart(this.components);

            this.SuspendLayout();

            // 
            // mainLayer
            // 
            this.mainLayer.LayerType = LayerType.Independent;
            this.barLayer.LayerPaint += this.PaintBars;
            this.labelLayer.LayerPaint += this.PaintXLabels;
            this.markerLayer.LayerPaint += this.PaintBandMarker;

            this.AutoScaleMode = AutoScaleMode.None;
            Charting.Axis xaxseries = new Charting.Axis { Caption = "SPL [dB]", CaptionColor = Color.Black, ShowGridLines = true };
            this.XAxis = xaxseries;

            Charting.Axis yaxseries = new Charting.Axis { Caption = "Distribution [%]", CaptionColor = Color.Black, ShowGridLines = true };
            this.LeftYAxis = yaxseries;

            this.BackColor = Color.White;
            this.Padding = new Padding(5, 10, 10, 5);
            this.GridLayer = this.mainLayer;
            this.Layers.Add(this.mainLayer);
            this.Layers.Add(this.barLayer);
            this.Layers.Add(this.labelLayer);
            this.Layers.Add(this.markerLayer);
            this.Name = "Chart2DDistributionGraph";

            this.ResumeLayout(false);
        }
    }
}
