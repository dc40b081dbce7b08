/*
 * Implements a Windows Forms control that draws a polar chart, either as a full circle or as an
 * upper half circle when the angle axis wraps negative values. Each paint first builds a PolarPlot
 * cache from the control size, margins, title, captions and both axes. The cache holds the plot
 * circle path, centre, radius, label bounds, angle labels (Rings), angle ticks (Spokes) and radial
 * ticks. PaintChart then draws from that cache and hands it to each visible layer's paint. Mouse
 * handlers map pointer positions to angle and radius through the same cached plot. SuspendUpdates
 * and ResumeUpdates share a counter that freezes cache recalculation, and Render builds its own
 * separate cache for export.
 */
#region Using Directives

using System;
using S3.GUI;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;

#endregion

namespace Charting 
{
    //Control: PolarChart2D
    // erbt von: System.Windows.Forms.UserControl
    [DefaultEvent("ChartMouseEvent")]
    [DefaultValue("Title")]
    public class PolarChartControl : UserControl 
    {
        // Events: PolarChart2D
        #region PolarChart2D.DirectionSectionControl

        [Category("PolarChart2D")]
        [Description("Wird ausgelöst, bevor das Diagramm gezeichnet wird. Der Zeichenvorgang kann abgebrochen werden.")]
        public event LayerChangedHandler BeforePaint;
        /// <summary>
        /// Raised by Render after the white background fill; setting IsSelected on the arguments
        /// cancels the export and leaves only that fill.
        /// </summary>
        [Category("PolarChart2D")]
        [Description("Wird ausgelöst, bevor das Diagramm als Bitmap exportiert werden soll. Der Zeichenvorgang kann abgebrochen werden.")]
        public event LayerChangedHandler BeforeExport;
        /// <summary>
        /// Raised from every mouse override, but only once a cache with a plot path exists, so no
        /// event fires before the first successful paint.
        /// </summary>
        [Category("PolarChart2D")]
        [Description("Occures on any mouseaction on the chart. Arguments contains information about respective ChartArea, real coordinates and type of event.")]
        public event GridChangedHandler ChartMouseEvent;

        // Variablen Deklaration: PolarChart2D
        #region PolarChart2D.VariablenDeklaration

        private AngularAxis _xAxis;
        /// <summary>
        /// Radial axis; the smaller and larger of its CenterValue and OuterValue set the value
        /// range used for the ring ticks.
        /// </summary>
        private RadialAxis _yAxis;

        /// <summary>
        /// Outer margin in pixels, subtracted from the available size before label space is
        /// reserved; its default of 5 on each side is repeated in ShouldSerializePadding and
        /// ResetPadding.
        /// </summary>
        private Padding _marginPolarChart2D;
        /// <summary>
        /// Pixel gap between the chart or its labels and the side captions, exposed as CaptionGap.
        /// </summary>
        private int _GapCaptionChart;
        /// <summary>
        /// Null means the caption font falls back to the control's Font (see the Font_Caption
        /// getter).
        /// </summary>
        private Font _Font_Caption;

        //Grid
        private List<PolarLayer> _Layers;
        /// <summary>
        /// The layer whose paint is preceded by the grid drawing; the grid appears only when this
        /// layer is in Layers and visible.
        /// </summary>
        private PolarLayer _GridLayer;
        /// <summary>
        /// Translucent black (alpha 30 of 255); ShouldSerializeGridColor and ResetGridColor compare
        /// against the same value, so change all three together.
        /// </summary>
        private Color _GridColor = Color.FromArgb(30, 0, 0, 0);
        //Cache
        private PolarPlot _chartCache;

        /// <summary>
        /// Kept non-null by the Title setter, so layout and paint can test Length directly.
        /// </summary>
        private string _Title;
        private int _GapTitleChart;
        private Font _Font_Title;
        /// <summary>
        /// Four caption slots, indexed 0 top, 1 right, 2 bottom and 3 left by the Caption,
        /// RightCaption, BottomCaption and LeftCaption properties.
        /// </summary>
        private string[] _Captions;
        /// <summary>
        /// Null means tick labels use the control's Font.
        /// </summary>
        private Font _Font_ForAxisCaption;

        // Saves the default smoothingmode to paint the gridand the chart
        private SmoothingMode _smoothingMode = SmoothingMode.AntiAlias;

        // Color for the Chart Area
        private Color _chartAreaColor = Color.White;

        // init the variables
        public PolarChartControl()
        {
            // init the variables
            _xAxis = new AngularAxis();
            // Both axes start as fresh instances; the axis setters compare by reference, so later
            // replacements must be new objects to trigger a repaint.
            _yAxis = new RadialAxis();
            // Must match the default used by ShouldSerializePadding and ResetPadding.
            _marginPolarChart2D = new Padding(5);
            _Layers = new List<PolarLayer>();
            _chartCache = null;
            _Title = "";
            _Font_Title = null;
            _GapCaptionChart = 0;
            _GapTitleChart = 0;
            _Font_Caption = null;
            // The slots are filled with empty strings so that caption Length checks in layout and
            // paint never meet null.
            _Captions = new string[4];
            for (int i = 0; i < _Captions.Length; i++)
            {
                _Captions[i] = "";
            }

            // Together these styles make the control paint everything itself in OnPaint into a
            // back buffer, which avoids flicker from separate background erasing.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // UpdateStyles applies the changed styles to the already created control.
            UpdateStyles();

            // Sets the designer defaults, including a 100 by 100 minimum size.
            InitializeComponent();
        }

        #endregion

        // Methodik: PolarChart2D
        #region PolarChart2D.Methodik

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call runs first so Paint subscribers draw before the chart goes on top.
            base.OnPaint(e);
            // A subscriber cancels painting by setting IsSelected on the arguments; the chart is
            // then left undrawn for this paint.
            if (BeforePaint != null)
            {
                SelectionEventArgs eVal = new SelectionEventArgs();
                // Raises the event
                BeforePaint(this, eVal);
                // if canceled, nothing will be done but cleaning the base-canvas!
                if (eVal.IsSelected)
                {
                    // Returns before CalculateChartCache, so the previous cache stays in place for
                    // mouse mapping.
                    return;
                }
            }

            // The layout is recomputed on every paint; when hidden or suspended the previous cache
            // is kept and reused.
            CalculateChartCache();
            // Null only until the first successful calculation, since the cache is never reset
            // afterwards.
            if (_chartCache == null)
                return;
            // To Draw in the scrolled Area
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            // The translate above shifts drawing by the scroll offset; OnChartMouseEvent undoes
            // the same offset for hit results.
            PaintChart(e.Graphics, _chartCache);
        }

        /// <summary>
        /// Resizing changes the client size the cache depends on, so a repaint is forced to rebuild
        /// the layout.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }
        /// <summary>
        /// Each mouse override raises ChartMouseEvent before calling the base method, so chart
        /// subscribers see the action before the standard mouse events fire.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Click is mapped the same way as every other mouse action below, only the state value
            // differs.
            OnChartMouseEvent(ChartMouseButtonState.Click, e);
            base.OnMouseClick(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Raised on each move, so subscribers run a polar conversion per mouse move once a
            // cache exists.
            OnChartMouseEvent(ChartMouseButtonState.Move, e);
            base.OnMouseMove(e);
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Double clicks also produce their own Click and Down and Up events through the other
            // overrides.
            OnChartMouseEvent(ChartMouseButtonState.DoubleClick, e);
            base.OnMouseDoubleClick(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Down and Up below are reported separately from Click.
            OnChartMouseEvent(ChartMouseButtonState.Down, e);
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Up is raised before the base MouseUp handlers run.
            OnChartMouseEvent(ChartMouseButtonState.Up, e);
            base.OnMouseUp(e);
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel events carry the pointer position like the others and are mapped to polar
            // values too.
            OnChartMouseEvent(ChartMouseButtonState.Wheel, e);
            base.OnMouseWheel(e);
        }
        /// <summary>
        /// Create (if needed) the cache with all defined positions and stuff
        /// </summary>
        /// <remarks></remarks>
        private void CalculateChartCache()
        {
            // A hidden control skips layout and keeps any earlier cache.
            if (!Visible)
                return;
            // While any SuspendUpdates call is outstanding the existing cache is reused unchanged.
            if (_updateSuspensionCount == 0)
            {
                // Uses the larger of the scroll minimum size and the client size per dimension;
                // for a 300 by 200 client with AutoScrollMinSize 400 by 0 the chart is laid out on
                // 400 by 200.
                CalculateChartCache(Math.Max(this.AutoScrollMinSize.Width, this.ClientSize.Width), Math.Max(this.AutoScrollMinSize.Height, this.ClientSize.Height), out _chartCache);
            }
        }
        /// <summary>
        /// Create the Cache-Object out of the settings, the axises, the titles and the sizes
        /// </summary>
        /// <param name="iSizeX"></param>
        /// <param name="iSizeY"></param>
        /// <param name="rBuffer"></param>
        /// <remarks></remarks>
        private void CalculateChartCache(int iSizeX, int iSizeY, out PolarPlot rBuffer)
        {
            // A new plot object is built on each call, so nothing from an earlier layout carries
            // over.
            rBuffer = new PolarPlot(_xAxis, _yAxis);

            // calulate the height of the labels for the axes
            int iHeightAxis = Static.GetStringHeight("9", Font_ForAxisCaption);
            // calulate the height of the captions
            int iHeightCaption = Static.GetStringHeight("9", Font_Caption);
            // width of the labels left and right of the circle
            int iWidthLeftLabel = Static.GetStringWidth(rBuffer.FormatLabel(180F), Font_ForAxisCaption);
            // The labels at 180 and 0 degrees sit left and right of the circle, so their widths
            // set the horizontal label space.
            int iWidthRightLabel = Static.GetStringWidth(rBuffer.FormatLabel(0F), Font_ForAxisCaption);

            // Calulate the chartArea
            int iSpace_Top = iHeightAxis + _xAxis.MajorTickLength;
            // In half circle mode the bottom space holds the radial ticks hanging below the base
            // line, otherwise the angle ticks below the circle.
            int iSpace_Bottom = iHeightAxis;
            iSpace_Bottom += _xAxis.WrapNegative ? _yAxis.MajorTickLength : _xAxis.MajorTickLength;
            // Left space is the angle tick length plus the wider of the radial axis minimum label
            // text and the 180 degree label; the right side uses the 0 degree label.
            int iSpace_Left = _xAxis.MajorTickLength + Math.Max(Static.GetStringWidth(_yAxis.MinLabelWidthText, Font_ForAxisCaption), iWidthLeftLabel);
            int iSpace_Right = _xAxis.MajorTickLength + Math.Max(Static.GetStringWidth(_yAxis.MinLabelWidthText, Font_ForAxisCaption), iWidthRightLabel);

            // Reduce Area by the title and the captions
            if (Title.Length > 0)
                iSpace_Top += Static.GetStringHeight(Title, Font_Title) + GapTitleChart;
            // Title and top caption both take space above the circle, so the circle shrinks when
            // either is set.
            if (Caption.Length > 0)
                iSpace_Top += iHeightCaption + CaptionGap;
            // The bottom caption reserves its text height plus the caption gap.
            if (BottomCaption.Length > 0)
                iSpace_Bottom += iHeightCaption + _GapCaptionChart;
            // Side captions reserve their full text width, since they are drawn horizontally.
            if (LeftCaption.Length > 0)
                iSpace_Left += Static.GetStringWidth(LeftCaption, Font_Caption) + CaptionGap;
            // The right caption mirrors the left one on the other side.
            if (RightCaption.Length > 0)
                iSpace_Right += Static.GetStringWidth(RightCaption, Font_Caption) + CaptionGap;

            // The remaining drawable area; with size 300 by 300, margins of 5, top and bottom
            // space 20 and left and right space 30, the rectangle is at (35, 25) with size 230 by
            // 250.
            System.Drawing.RectangleF rect = new System.Drawing.RectangleF(_marginPolarChart2D.Left + iSpace_Left,
            _marginPolarChart2D.Top + iSpace_Top,
            iSizeX - _marginPolarChart2D.Left - _marginPolarChart2D.Right - iSpace_Left - iSpace_Right,
            iSizeY - _marginPolarChart2D.Top - _marginPolarChart2D.Bottom - iSpace_Top - iSpace_Bottom);

            // Half circle: the radius may use the whole height but only half the width, and the
            // centre sits on the bottom edge after shrinking the rectangle to the used area.
            if (_xAxis.WrapNegative)
            {
                // Continuing the example, radius is min(115, 250) = 115; the inflate shrinks
                // height by 135 to 115, moving the bottom to 207.5, so the centre is (150, 207.5).
                rBuffer.Radius = System.Math.Min(0.5F * rect.Width, rect.Height);
                rect.Inflate(-0.5F * System.Math.Max(0F, rect.Width - 2F * rBuffer.Radius), -0.5F * System.Math.Max(0F, rect.Height - rBuffer.Radius));
                rBuffer.Center = new System.Drawing.PointF(0.5F * (rect.Left + rect.Right), rect.Bottom);
            }
            else
            {
                // Full circle: radius is half the smaller side, 115 for the 230 by 250 example.
                rBuffer.Radius = 0.5F * System.Math.Min(rect.Width, rect.Height);
                rect.Inflate(-0.5F * System.Math.Max(0F, rect.Width - 2F * rBuffer.Radius), 0.5F * System.Math.Max(0F, rect.Height - 2F * rBuffer.Radius));
                // The inflate is symmetric, so the centre is the midpoint of the original
                // rectangle, (150, 150) in the example.
                rBuffer.Center = new System.Drawing.PointF(0.5F * (rect.Left + rect.Right), 0.5F * (rect.Top + rect.Bottom));
            }

            // GDI+ angles run clockwise from the positive x direction with y pointing down, so
            // starting at -180 and sweeping 180 traces the upper half; 360 traces the whole
            // circle.
            rBuffer.Path = new System.Drawing.Drawing2D.GraphicsPath();
            rBuffer.Path.AddArc(rBuffer.Center.X - rBuffer.Radius, rBuffer.Center.Y - rBuffer.Radius, 2F * rBuffer.Radius, 2F * rBuffer.Radius, -180F, _xAxis.WrapNegative ? 180F : 360F);
            // Closes the half circle along its diameter so the path can be filled and used as a
            // clip.
            if (_xAxis.WrapNegative)
                rBuffer.Path.AddLine(rBuffer.Center.X - rBuffer.Radius, rBuffer.Center.Y, rBuffer.Center.X + rBuffer.Radius, rBuffer.Center.Y);

            // Step in degrees between angle labels, set by the interval search below.
            int iIncreasement = 0;
            // The path bounds give the circle's pixel extent, which is widened by label and tick
            // space to get the label bounds.
            System.Drawing.RectangleF r__Circle = rBuffer.Path.GetBounds();
            // The top reserves one label height plus the angle tick length above the circle.
            int iTop = (int)Math.Floor(r__Circle.Top) - iHeightAxis - _xAxis.MajorTickLength;
            int iHeightText = (int)Math.Ceiling(r__Circle.Height) + iHeightAxis + _xAxis.MajorTickLength;
            // The bottom reserves the same again, using the radial tick length in half circle mode
            // to match the layout space above.
            iHeightText += iHeightAxis + (_xAxis.WrapNegative ? _yAxis.MajorTickLength : _xAxis.MajorTickLength);
            // Horizontally the outer 180 and 0 degree label widths are added on the left and
            // right.
            int iLeft = (int)Math.Floor(r__Circle.Left) - _xAxis.MajorTickLength - iWidthLeftLabel;
            int iWidthText = (int)Math.Ceiling(r__Circle.Width) + _xAxis.MajorTickLength + iWidthLeftLabel;
            iWidthText += _xAxis.MajorTickLength + iWidthRightLabel;

            // These bounds position the title and captions in PaintChart and are passed with every
            // mouse event.
            rBuffer.Bounds = new Rectangle(iLeft, iTop, iWidthText, iHeightText);

            // Find the first interval whose labels do not overlap each other
            foreach (ChartIntervals ci in Enum.GetValues(typeof(ChartIntervals)))
            {
                // Only intervals whose flag bits are all set in the axis Intervals are tried.
                if ((_xAxis.Intervals & ci) == ci)
                {
                    // fetch the texts for the cache
                    rBuffer.Rings.Clear();
                    // Converts the interval to a step in degrees through the axis.
                    iIncreasement = _xAxis.GetTickInterval((int)ci);
                    // A half circle labels 0 to 180 inclusive; a full circle stops short of 360
                    // because that label would coincide with 0.
                    int iMaximalValue = _xAxis.WrapNegative ? 180 : 360;
                    System.Drawing.RectangleF rectTextAxis = System.Drawing.RectangleF.Empty;
                    System.Drawing.RectangleF rectLastText = System.Drawing.RectangleF.Empty;
                    bool bFits = true;
                    int i = 0;
                    // The loop stops at the first overlap, leaving a partial label list that the
                    // next interval clears.
                    while (bFits && i <= iMaximalValue)
                    {
                        // In full circle mode the value 360 is skipped here while still advancing
                        // i.
                        if (_xAxis.WrapNegative || i < iMaximalValue)
                        {
                            string sText = rBuffer.FormatLabel(i);
                            // The label is stored at the chart angle returned by ToLabelAngle,
                            // while the position test below uses the raw degree value.
                            rBuffer.Rings.Add(new AxisTickLabel(_xAxis.ToLabelAngle((float)i), sText));
                            // Anchor point for the label, just outside the circle at the angle
                            // tick length.
                            System.Drawing.PointF pt = rBuffer.PointAt(i, rBuffer.Radius + _xAxis.MajorTickLength);
                            Size szText = Static.GetStringSize(rBuffer.FormatLabel(i), Font_ForAxisCaption);
                            System.Drawing.PointF ptText = System.Drawing.PointF.Empty;
                            // Labels on the right side start at the anchor, those at exactly 90 or
                            // 270 are centred on it, and those on the left end at it.
                            if (i < 90 || i > 270)
                                ptText.X = pt.X;
                            else if (i == 90 || i == 270)
                                ptText.X = pt.X - szText.Width / 2;
                            else
                                ptText.X = pt.X - szText.Width;
                            // At 0 and 180 the label is centred vertically; between them it sits
                            // above the anchor, and otherwise below.
                            if (i == 0 || i == 180)
                                ptText.Y = pt.Y - szText.Height / 2;
                            else if (i > 0 && i < 180)
                                ptText.Y = pt.Y - szText.Height;
                            else
                                ptText.Y = pt.Y;

                            // Each label box is grown by 3 pixels per side, so neighbouring labels
                            // need more than 6 pixels of clearance.
                            rectTextAxis = new System.Drawing.RectangleF(ptText.X, ptText.Y, szText.Width, szText.Height);
                            rectTextAxis.Inflate(3, 3);
                            // Only consecutive labels are compared; the last label is never tested
                            // against the first.
                            if (!rectLastText.IsEmpty && rectLastText.IntersectsWith(rectTextAxis))
                            {
                                bFits = false;
                            }
                            rectLastText = rectTextAxis;
                        }
                        i += iIncreasement;
                    }
                    // If no flagged interval fits, the search ends without filling Spokes, and
                    // Rings keeps the labels of the last interval tried.
                    if (bFits)
                    {
                        int iHalfIncreasement, iSubIncreasement, iSubMaximalValue;
                        // Halves an even step and thirds an odd one; a 30 degree step gives 15, a
                        // 45 degree step also gives 15.
                        iHalfIncreasement = (iIncreasement % 2 == 0 ? iIncreasement / 2 : iIncreasement / 3);
                        // The same rule again for the finest ticks: 15 is odd, so the sub step
                        // becomes 5.
                        iSubIncreasement = (iHalfIncreasement % 2 == 0 ? iHalfIncreasement / 2 : iHalfIncreasement / 3);
                        // A full circle stops one sub step before 360 to avoid a duplicate tick at
                        // 0; a half circle includes 180.
                        iSubMaximalValue = (_xAxis.WrapNegative ? 180 : (360 - iSubIncreasement));
                        rBuffer.Spokes.Clear();
                        // If the arc height of one sub step is under 3 pixels the half step is
                        // used instead; with 5 degrees and radius 30, sin(5°) times 30 is about
                        // 2.6, so 15 is used.
                        if (System.Math.Sin(iSubIncreasement * System.Math.PI / 180.0) * rBuffer.Radius < 3)
                            iSubIncreasement = iHalfIncreasement;
                        for (int delta = 0; delta <= iSubMaximalValue; delta += iSubIncreasement)
                        {
                            AxisTickLabel tick = new AxisTickLabel(_xAxis.ToLabelAngle((float)delta), "");
                            // Ticks on multiples of the half step are Extended, the rest Default;
                            // GetTickLength picks their drawn length by kind.
                            tick.Kind = (delta % iHalfIncreasement) != 0 ? SeriesMode.Default : SeriesMode.Extended;
                            rBuffer.Spokes.Add(tick);
                        }
                        // Stops the interval search once one interval has produced non-overlapping
                        // labels and its ticks.
                        break;
                    }
                }
            }
            // True when radial labels are anchored on the left or right side.
            bool flag = (this._yAxis.LabelAxes & (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)) != 0;
            // The radial tick generator gets the pixel radius and an ascending value range, so a
            // reversed axis with CenterValue above OuterValue still yields a valid range.
            rBuffer.style = new AxisTicks(flag, (int)Math.Round((double)rBuffer.Radius), Math.Min(this._yAxis.CenterValue, this._yAxis.OuterValue), Math.Max(this._yAxis.CenterValue, this._yAxis.OuterValue), this.Font_ForAxisCaption, this._yAxis.Prefix, this._yAxis.Suffix, this._yAxis.MinLabelWidthText);
        }

        /// <summary>
        /// Using the Cache to draw the Chart, straightforward
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rBuffer"></param>
        /// <remarks></remarks>
        private void PaintChart(System.Drawing.Graphics g, PolarPlot rBuffer)
        {
            // Set once for the fixed chart parts; each layer gets it again inside its own
            // container.
            g.SmoothingMode = SmoothingMode;
            // The plot area is filled first so ticks, grid and layers draw over it.
            using (SolidBrush brArea = new SolidBrush(ChartAreaColor))
                g.FillPath(brArea, rBuffer.Path);
            // ticks on the angle-axis
            for (int iTick = 0; iTick < rBuffer.Spokes.Count; iTick++)
            {
                AxisTickLabel lp = rBuffer.Spokes[iTick];
                // Spoke ticks run outward from the rim with a length chosen by the tick kind.
                System.Drawing.PointF pt1 = rBuffer.PointAtChartAngle(lp.Value, rBuffer.Radius);
                System.Drawing.PointF pt2 = rBuffer.PointAtChartAngle(lp.Value, rBuffer.Radius + _xAxis.GetTickLength(lp.Kind));
                g.DrawLine(Pens.Black, pt1, pt2);
            }
            // labels on the angle-axis
            for (int iCounterAchsenBeschriftung = 0; iCounterAchsenBeschriftung < rBuffer.Rings.Count; iCounterAchsenBeschriftung++)
            {
                AxisTickLabel ai = rBuffer.Rings[iCounterAchsenBeschriftung];
                System.Drawing.PointF ptPos1 = rBuffer.PointAtChartAngle(ai.Value, rBuffer.Radius);
                // Labelled angles get a full major tick in addition to any spoke tick at the same
                // angle.
                System.Drawing.PointF ptPos2 = rBuffer.PointAtChartAngle(ai.Value, rBuffer.Radius + _xAxis.MajorTickLength);
                g.DrawLine(Pens.Black, ptPos1, ptPos2);
                // The label is drawn at the outer tick end; the axis supplies a StringFormat that
                // aligns it for that angle.
                g.DrawString(ai.Label, Font_ForAxisCaption, Brushes.Black, ptPos2, _xAxis.CreateLabelFormat(ai.Value));
            }
            // title and captions
            if (Title.Length > 0)
            {
                // The title is stacked above the top caption, matching the space reserved in
                // CalculateChartCache; the bottom-centred format puts its lower edge at this y.
                int iTitleY = rBuffer.Bounds.Top - GapTitleChart;
                if (Caption.Length > 0)
                    iTitleY -= Static.GetStringHeight(Caption, Font_Caption) + CaptionGap;
                // The title is centred horizontally on the label bounds.
                g.DrawString(Title, Font_Title, Brushes.Black, 0.5F * (rBuffer.Bounds.Left + rBuffer.Bounds.Right), iTitleY, Static.StringFormatCenterBottom);
            }
            // Side captions are vertically centred on the circle centre and kept a caption gap
            // outside the label bounds.
            if (LeftCaption.Length > 0)
                g.DrawString(LeftCaption, Font_Caption, Brushes.Black, rBuffer.Bounds.Left - CaptionGap, rBuffer.Center.Y, Static.StringFormatRightCenter);
            if (RightCaption.Length > 0)
                g.DrawString(RightCaption, Font_Caption, Brushes.Black, rBuffer.Bounds.Right + CaptionGap, rBuffer.Center.Y, Static.StringFormatLeftCenter);
            // The top caption is centred on the circle and ends a caption gap above the label
            // bounds.
            if (Caption.Length > 0)
                g.DrawString(Caption, Font_Caption, Brushes.Black, rBuffer.Center.X, rBuffer.Bounds.Top - CaptionGap, Static.StringFormatCenterBottom);
            // The bottom caption starts a caption gap below the label bounds.
            if (BottomCaption.Length > 0)
                g.DrawString(BottomCaption, Font_Caption, Brushes.Black, rBuffer.Center.X, rBuffer.Bounds.Bottom + CaptionGap, Static.StringFormatCenterTop);

            // layers (the grid is drawn before the layer it belongs to)
            for (int iLayer = 0; iLayer < _Layers.Count; iLayer++)
            {
                // Layers are painted in list order, so later layers draw over earlier ones.
                PolarLayer layer = _Layers[iLayer];
                // A hidden grid layer also hides the grid, since the grid is drawn only inside
                // this loop.
                if (!layer.Visible)
                    continue;
                // The grid is drawn immediately before the matching layer's own paint, so that
                // layer and all later ones draw over it.
                if (layer.Equals(Layer_Grid))
                {
                    // spokes of the grid
                    if (_xAxis.ShowGridLines)
                    {
                        using (Pen penSpokes = new Pen(GridColor))
                        {
                            // Grid spokes follow the labelled angles in Rings, not the finer ticks
                            // in Spokes.
                            for (int iSpoke = 0; iSpoke < rBuffer.Rings.Count; iSpoke++)
                            {
                                AxisTickLabel spoke = rBuffer.Rings[iSpoke];
                                System.Drawing.PointF ptOuter = rBuffer.PointAtChartAngle(spoke.Value, rBuffer.Radius);
                                g.DrawLine(penSpokes, rBuffer.Center, ptOuter);
                            }
                        }
                    }
                    // rings of the grid
                    if (_yAxis.ShowGridLines)
                    {
                        using (Pen penRings = new Pen(GridColor))
                        {
                            // Ring radii come from the radial ticks; values mapping to radius 0 or
                            // beyond the rim are not drawn.
                            AxisTickLabel[] arrRings = rBuffer.style.GetTicks();
                            for (int iRing = 0; iRing < arrRings.Length; iRing++)
                            {
                                float fRadius = rBuffer.ValueToRadius(arrRings[iRing].Value);
                                if (fRadius > 0F && fRadius <= rBuffer.Radius)
                                {
                                    // Rings use the same start and sweep as the plot path, so half
                                    // circle mode draws half rings.
                                    g.DrawArc(penRings, rBuffer.Center.X - fRadius, rBuffer.Center.Y - fRadius, 2F * fRadius, 2F * fRadius, -180F, _xAxis.WrapNegative ? 180F : 360F);
                                }
                            }
                        }
                    }
                    // ticks of the radius-axis on the base line
                    if (_xAxis.WrapNegative)
                    {
                        AxisTickLabel[] arrMinor = rBuffer.style.GetMinorTicks();
                        for (int iMinor = 0; iMinor < arrMinor.Length; iMinor++)
                        {
                            float fRadius = rBuffer.ValueToRadius(arrMinor[iMinor].Value);
                            if ((_yAxis.LabelAxes & AnchorStyles.Right) == AnchorStyles.Right)
                                g.DrawLine(Pens.Black, rBuffer.Center.X + fRadius, rBuffer.Center.Y, rBuffer.Center.X + fRadius, rBuffer.Center.Y + _yAxis.GetTickLength(arrMinor[iMinor].Kind));
                            if ((_yAxis.LabelAxes & AnchorStyles.Left) == AnchorStyles.Left)
                                g.DrawLine(Pens.Black, rBuffer.Center.X - fRadius, rBuffer.Center.Y, rBuffer.Center.X - fRadius, rBuffer.Center.Y + _yAxis.GetTickLength(arrMinor[iMinor].Kind));
                        }
                    }
                    // labels of the radius-axis
                    AxisTickLabel[] arrTicks = rBuffer.style.GetTicks();
                    // Ensures the label at the centre is drawn once even when several anchor sides
                    // are enabled.
                    bool bZeroDrawn = false;
                    for (int iTick = 0; iTick < arrTicks.Length; iTick++)
                    {
                        // Pixel distance from the centre for this tick value.
                        float fRadius = rBuffer.ValueToRadius(arrTicks[iTick].Value);
                        // Label box width comes from the tick generator; its height is measured
                        // with a string that has both ascender and descender.
                        Rectangle rectLabel = new Rectangle(0, 0, rBuffer.style.GetLabelSize(), Static.GetStringHeight("Xq", Font_ForAxisCaption));
                        // In full circle mode labels whose box would reach past the rim are
                        // skipped; half circle labels are drawn below the base line and are not
                        // limited.
                        if (_xAxis.WrapNegative || fRadius + rectLabel.Height / 2 < rBuffer.Radius)
                        {
                            // Centres the box on the origin so that, after the translation below,
                            // it sits centred on the tick position.
                            rectLabel.Offset(-rectLabel.Width / 2, -rectLabel.Height / 2);
                            // AnchorStyles values are None, Top, Bottom, Left and Right; None is
                            // skipped and each enabled side gets its own label.
                            foreach (AnchorStyles anchor in Enum.GetValues(typeof(AnchorStyles)))
                            {
                                if (anchor != AnchorStyles.None && (_yAxis.LabelAxes & anchor) == anchor)
                                {
                                    // The zero label is drawn for the first enabled side only.
                                    if (fRadius > 0F || !bZeroDrawn)
                                    {
                                        // Half circle labels are drawn only for Left and Right,
                                        // below the base line at the radial tick length; Top and
                                        // Bottom draw nothing here.
                                        if (_xAxis.WrapNegative)
                                        {
                                            if (anchor == AnchorStyles.Right)
                                            {
                                                if (fRadius == 0F)
                                                    bZeroDrawn = true;
                                                // Right side labels sit at the tick to the right of
                                                // the centre, top-centred below the line.
                                                g.DrawString(string.Concat(_yAxis.Prefix, arrTicks[iTick].Label, _yAxis.Suffix), Font_ForAxisCaption, Brushes.Black, rBuffer.Center.X + fRadius, rBuffer.Center.Y + _yAxis.MajorTickLength, Static.StringFormatCenterTop);
                                            }
                                            else if (anchor == AnchorStyles.Left && (!bZeroDrawn || fRadius > 0F))
                                            {
                                                if (fRadius == 0F)
                                                    bZeroDrawn = true;
                                                // Left side labels mirror the right ones at the
                                                // centre minus the radius.
                                                g.DrawString(string.Concat(_yAxis.Prefix, arrTicks[iTick].Label, _yAxis.Suffix), Font_ForAxisCaption, Brushes.Black, rBuffer.Center.X - fRadius, rBuffer.Center.Y + _yAxis.MajorTickLength, Static.StringFormatCenterTop);
                                            }
                                        }
                                        else
                                        {
                                            // Full circle labels are drawn on a filled box along
                                            // each enabled direction from the centre.
                                            if (fRadius == 0F)
                                                bZeroDrawn = true;
                                            // The container keeps the translations below local to
                                            // this label; EndContainer restores the previous
                                            // transform.
                                            GraphicsContainer gcLabel = g.BeginContainer();
                                            // The centre is rounded to whole pixels before the
                                            // directional offset is applied.
                                            g.TranslateTransform((int)Math.Round(rBuffer.Center.X), (int)Math.Round(rBuffer.Center.Y));
                                            switch (anchor)
                                            {
                                                // Bottom moves down by the radius, since y grows
                                                // downward.
                                                case AnchorStyles.Bottom:
                                                    g.TranslateTransform(0F, fRadius);
                                                    break;
                                                case AnchorStyles.Left:
                                                    g.TranslateTransform(-fRadius, 0F);
                                                    break;
                                                case AnchorStyles.Right:
                                                    g.TranslateTransform(fRadius, 0F);
                                                    break;
                                                case AnchorStyles.Top:
                                                    g.TranslateTransform(0F, -fRadius);
                                                    break;
                                            }
                                            // The box is filled with the grid colour so the label
                                            // stays readable over grid lines and layer drawings.
                                            using (SolidBrush brLabel = new SolidBrush(GridColor))
                                                g.FillRectangle(brLabel, rectLabel);
                                            // Text is centred on the translated origin, the same
                                            // point the box is centred on.
                                            g.DrawString(string.Concat(_yAxis.Prefix, arrTicks[iTick].Label, _yAxis.Suffix), Font_ForAxisCaption, Brushes.Black, 0F, 0F, Static.StringFormatCenterCenter);
                                            g.EndContainer(gcLabel);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Each layer paints inside its own container, so its transform, clip and smoothing
                // changes are undone after its paint.
                GraphicsContainer gcLayer = g.BeginContainer();
                // Re-applied because the grid code or an earlier layer may have altered the
                // graphics state.
                g.SmoothingMode = SmoothingMode;
                // Plot layers are clipped to the circle; other layer types may draw over the
                // labels and margins too.
                if (layer.LayerType == PolarLayerType.Plot)
                    g.SetClip(rBuffer.Path);
                // The layer's paint handlers receive the same cache used for the layout, so they
                // can convert values to pixels with it.
                layer.RaisePaint(new PolarPaintEventArgs(g, rBuffer));
                g.EndContainer(gcLayer);
            }
            // The outline is drawn last so it stays visible over every layer.
            g.DrawPath(Pens.Black, rBuffer.Path);
        }
        /// <summary>
        /// OnChartMouseEvent triggers the ChartMouseEvent-Event when MouseEvent on Chart were fired.
        /// "Real" coordinates are calculated out of current bufferdata. Type is given by the param.
        /// </summary>
        /// <param name="mt"></param>
        /// <param name="mea"></param>
        private void OnChartMouseEvent(ChartMouseButtonState mt, MouseEventArgs mea)
        {
            // Nothing is computed when no one listens or before a cache with a path exists.
            if (ChartMouseEvent != null)
            {
                if (_chartCache != null && _chartCache.Path != null)
                {
                    // Berechnung der genutzten Koordinaten (wie erwünscht, aber den Cache nutzen)
                    int iChartX = mea.X - AutoScrollPosition.X;
                    // AutoScrollPosition is zero or negative when scrolled, so subtracting it adds
                    // the scroll offset; scrolled down 50, a pointer at y 10 maps to 60.
                    int iChartY = mea.Y - AutoScrollPosition.Y;
                    // The cached plot converts the unscrolled pixel point to polar values.
                    PolarPoint polData = _chartCache.ToPolar(iChartX, iChartY);
                    // The arguments carry the raw mouse data, the chart pixel point, plot path,
                    // label bounds and polar angle and radius.
                    PolarHitEventArgs mceaVal = new PolarHitEventArgs(mt, mea, new System.Drawing.Point(iChartX, iChartY), _chartCache.Path, _chartCache.Bounds, polData.Angle, polData.Radius);
                    ChartMouseEvent(this, mceaVal);
                }
            }
        }
        /// <summary>
        /// Suspends recalculating the chart until ResumeUpdates is called; should be used whenever one or more axes of the Control change
        /// </summary>
        public void SuspendUpdates()
        {
            // Calls may nest; each needs a matching ResumeUpdates before layout runs again.
            _updateSuspensionCount++;
        }
        /// <summary>
        /// Number of pending suspensions of the update.
        /// </summary>
        /// <remarks></remarks>
        private int _updateSuspensionCount = 0;
        /// <summary>
        /// End of a block of distancesettings... and recalculate the controls
        /// </summary>
        public void ResumeUpdates()
        {
            // Clamped at zero, so extra resumes are harmless; a repaint is requested only when the
            // last suspension ends.
            _updateSuspensionCount = System.Math.Max(0, _updateSuspensionCount - 1);
            if (_updateSuspensionCount == 0)
                Invalidate();
        }
        /// <summary>
        /// Create a Bitmap of the given size showing the chart (singletime calc)
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public System.Drawing.Bitmap RenderBitmap(int width, int height)
        {
            // The caller owns the returned bitmap and must dispose it.
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(width, height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
                Render(g, width, height);
            return b;
        }
        /// <summary>
        /// Paint the chart into the given Graphics (singletime calc)
        /// </summary>
        /// <param name="gg">Graphics to paint &quot;into&quot;</param>
        /// <param name="width">&quot;Object&quot; size on the xAxis for gg</param>
        /// <param name="height">&quot;Object&quot; size on the yAxis for gg</param>
        public void Render(System.Drawing.Graphics gg, int width, int height)
        {
            // Fills one pixel past the requested size so no unpainted edge remains.
            gg.FillRectangle(Brushes.White, 0, 0, width + 1, height + 1);

            if (BeforeExport != null)
            {
                SelectionEventArgs eVal = new SelectionEventArgs();
                // Raises the event
                BeforeExport(this, eVal);
                // if canceled, nothing will be done but cleaning the base-canvas!
                if (eVal.IsSelected)
                {
                    return;
                }
            }

            // A local cache is used, so the on-screen cache used for mouse mapping is not changed
            // by an export.
            PolarPlot cache;
            // This path checks neither visibility nor the suspension counter, so it renders even
            // while updates are suspended.
            CalculateChartCache(width, height, out cache);
            PaintChart(gg, cache);
        }
        #endregion

        // Eigenschaften: PolarChart2D
        #region PolarChart2D.Eigenschaften
        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializePadding()
        {
            // Padding is a value type, so Equals compares all four sides with the default of 5.
            return !_marginPolarChart2D.Equals(new Padding(5));
        }
        /// <summary>
        /// Resets the size of the area around the Polarchart. The coordinate system itsself is eventually in reposition.
        /// </summary>
        private void ResetPadding()
        {
            // Sets the field directly, so no repaint is requested here.
            _marginPolarChart2D = new Padding(5);
        }
        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializeFont_ForAxisCaption()
        {
            // Only an explicitly set font is serialized; null means the control's Font is used.
            return !(_Font_ForAxisCaption == null);
        }
        /// <summary>
        /// Resets the Font-Property of the Tick-Labels
        /// </summary>
        private void ResetFont_ForAxisCaption()
        {
            // Goes through the property, so the reset also requests a repaint.
            this.Font_ForAxisCaption = null;
        }
        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializeFont_Caption()
        {
            return !(_Font_Caption == null);
        }
        /// <summary>
        /// Resets the Font-Property of the Captions
        /// </summary>
        private void ResetFont_Caption()
        {
            // Clearing the field makes the getter fall back to the control's Font.
            this._Font_Caption = null;
        }
        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializeFont_Title()
        {
            return !(_Font_Title == null);
        }
        /// <summary>
        /// Resets the Font-Property of the Title
        /// </summary>
        private void ResetFont_Title()
        {
            // Clearing the field makes the title use the control's Font again.
            _Font_Title = null;
        }
        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializeChartAreaColor()
        {
            // White matches the field initializer, so only other colours are serialized.
            return _chartAreaColor != Color.White;
        }
        /// <summary>
        /// Resets the Color of the Chart-Area
        /// </summary>
        private void ResetChartAreaColor()
        {
            // Uses the property so the change triggers a repaint.
            ChartAreaColor = Color.White;
        }
        private bool ShouldSerializeAngleAxis()
        {
            return _xAxis.IsDefault();
        }
        /// <summary>
        /// Resets the Settings on the angle-Axis of the Chart
        /// </summary>
        private void ResetAngleAxis()
        {
            // A new instance always differs by reference, so the setter repaints.
            AngleAxis = new AngularAxis();
        }
        private bool ShouldSerializeRadiusAxis()
        {
            return _yAxis.IsDefault();
        }
        /// <summary>
        /// Resets the Settings on the radius-Axis of the Chart
        /// </summary>
        private void ResetRadiusAxis()
        {
            // Same as the angle axis: the fresh instance passes the reference check and repaints.
            RadiusAxis = new RadialAxis();
        }

        /// <summary>
        /// Takes care to serialise the variable only when the value is not the default-value
        /// </summary>
        private bool ShouldSerializeGridColor()
        {
            // Comparing ARGB integers treats a named colour and an unnamed one with the same value
            // as equal, which Color equality would not.
            return !(_GridColor.ToArgb() == Color.FromArgb(30, 0, 0, 0).ToArgb());
        }
        /// <summary>
        /// Resets the GridColor of the Chart
        /// </summary>
        /// <remarks></remarks>
        private void ResetGridColor()
        {
            // Sets the field without a repaint.
            _GridColor = Color.FromArgb(30, 0, 0, 0);
        }

        /// <summary>
        /// Margins around the Chart-Area.
        /// </summary>
        [Category("PolarChart2D"), Description("Margin around the MainChart.")]
        public new Padding Padding
        {
            get
            {
                return _marginPolarChart2D;
            }
            set
            {
                // Only a changed value is stored and repainted.
                if (!_marginPolarChart2D.Equals(value))
                {
                    _marginPolarChart2D = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// DefaultSmoothingMode to paint the grid and the chart
        /// </summary>
        [DefaultValue(SmoothingMode.AntiAlias), Category("PolarChart2D"), Description("Default SmootingMode for Grid- and LayerPaint")]
        public SmoothingMode SmoothingMode
        {
            get
            {
                // An Invalid mode is replaced with AntiAlias through the setter, which also
                // requests a repaint.
                if (_smoothingMode == SmoothingMode.Invalid)
                    SmoothingMode = SmoothingMode.AntiAlias;
                return _smoothingMode;
            }
            set
            {
                // Unchanged values do not trigger a repaint.
                if (this._smoothingMode != value)
                {
                    this._smoothingMode = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Color for the Chart-Area
        /// </summary>
        [Category("PolarChart2D"), Description("BackColor for Plot-Area")]
        public Color ChartAreaColor
        {
            get
            {
                // An empty colour falls back to the control's BackColor.
                if (!_chartAreaColor.IsEmpty)
                    return _chartAreaColor;
                return BackColor;
            }
            set
            {
                if (_chartAreaColor != value)
                {
                    _chartAreaColor = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Font for the Tick-Labels
        /// </summary>
        [Category("PolarChart2D"), Description("Font for the Tick-Labels"), RefreshProperties(RefreshProperties.Repaint)]
        public Font Font_ForAxisCaption
        {
            get
            {
                // Unset means the control's Font, so changing Font also changes tick labels.
                if (_Font_ForAxisCaption != null)
                    return _Font_ForAxisCaption;
                else
                    return Font;
            }
            set
            {
                // Font references are compared, so an equal but separate Font instance still
                // triggers a repaint.
                if (this._Font_ForAxisCaption != value)
                {
                    _Font_ForAxisCaption = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Title for the chart (on top)
        /// </summary>
        [Category("PolarChart2D"), DefaultValue(""), Description("Title for the chart"), RefreshProperties(RefreshProperties.Repaint)]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (this._Title != value)
                {
                    // Null is stored as an empty string, which hides the title and frees its
                    // space.
                    if (value == null)
                        _Title = "";
                    else
                        _Title = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Font for the Title for the chart
        /// </summary>
        [Category("PolarChart2D"), Description("Font for the title for the chart"), RefreshProperties(RefreshProperties.Repaint)]
        public Font Font_Title
        {
            get
            {
                // Unset means the control's Font.
                if (_Font_Title == null)
                    return Font;
                else
                    return _Font_Title;
            }
            set
            {
                if (this._Font_Title != value)
                {
                    _Font_Title = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gap in Pixel between Chart (or Label) and the Title on top of it
        /// </summary>
        [Category("PolarChart2D"), DefaultValue(0), Description("Gap in Pixel between Chart (or Label) and the Title on top of it"), RefreshProperties(RefreshProperties.Repaint)]
        public int GapTitleChart
        {
            get
            {
                return _GapTitleChart;
            }
            set
            {
                // A negative gap is not rejected and moves the title towards the chart.
                if (this._GapTitleChart != value)
                {
                    _GapTitleChart = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// List of layers with data to draw (in the Circle)
        /// </summary>
        [Category("PolarChart2D"), Description("Liste der darzustellenden Daten-Layer (nur innerhalb des Kreises)"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<PolarLayer> Layers
        {
            // Only a getter is offered; adding or removing layers does not repaint on its own, so
            // call Invalidate after changing the list.
            get
            {
                return _Layers;
            }
        }
        /// <summary>
        /// Position, Scale and format on the angle-Axis
        /// </summary>
        [Category("PolarChart2D"), Description("Axis-Definition for angle-values"), TypeConverter(typeof(PolarScaleConverter)), RefreshProperties(RefreshProperties.Repaint)]
        public AngularAxis AngleAxis
        {
            get
            {
                return _xAxis;
            }
            set
            {
                AngularAxis ax__1 = this._xAxis;
                AngularAxis ax__2 = value;
                // Compares references only: changing properties on the current axis object does
                // not repaint, so Invalidate or assign a new instance.
                if (!ReferenceEquals(ax__1, ax__2))
                {
                    _xAxis = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Position, Scale and format on the radius-Axis
        /// </summary>
        [Category("PolarChart2D"), Description("Axis-Definition for y-values"), TypeConverter(typeof(GaugeConverter)), RefreshProperties(RefreshProperties.Repaint)]
        public RadialAxis RadiusAxis
        {
            get
            {
                return _yAxis;
            }
            set
            {
                RadialAxis ax__1 = this._yAxis;
                RadialAxis ax__2 = value;
                // Same reference rule as AngleAxis.
                if (!ReferenceEquals(ax__1, ax__2))
                {
                    _yAxis = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// The grid is the only layer that is drawn by the caller!
        /// </summary>
        [Category("PolarChart2D"), Description("Bestimmt, in welchem Layer das Grid gezeichnet wird (bevor die entsprechende LayerPaint-Methode aufgerufen wird)!"), DefaultValue(null)]
        public PolarLayer Layer_Grid
        {
            get
            {
                return _GridLayer;
            }
            set
            {
                PolarLayer lp__1 = _GridLayer;
                PolarLayer lp__2 = value;
                // Reference comparison; assigning the same layer again does not repaint.
                if (!ReferenceEquals(lp__1, lp__2))
                {
                    _GridLayer = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Color of the grid-lines
        /// </summary>
        [Category("PolarChart2D"), Description("Color for Grid-Lines"), Editor(typeof(ColorPickerEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Color GridColor
        {
            get
            {
                // An empty colour falls back to ForeColor.
                if (_GridColor.IsEmpty)
                    return ForeColor;
                return _GridColor;
            }
            set
            {
                // Every assignment repaints, even with an unchanged colour.
                _GridColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Caption on Top of the chart
        /// </summary>
        [Category("PolarChart2D"), Description("Caption on Top of the chart"), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint)]
        public string Caption
        {
            get
            {
                return _Captions[0];
            }
            set
            {
                // Null is stored as an empty string, so the top caption and its reserved space
                // disappear.
                _Captions[0] = (value == null ? "" : value);
                Invalidate();
            }
        }
        /// <summary>
        /// Caption right from the chart
        /// </summary>
        [Category("PolarChart2D"), Description("Caption right from the chart"), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint)]
        public string RightCaption
        {
            get
            {
                return _Captions[1];
            }
            set
            {
                // Right caption slot; its width is reserved on the right in the layout.
                _Captions[1] = (value == null ? "" : value);
                Invalidate();
            }
        }
        /// <summary>
        /// Caption below the chart
        /// </summary>
        [Category("PolarChart2D"), Description("Caption below the chart"), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint)]
        public string BottomCaption
        {
            get
            {
                return _Captions[2];
            }
            set
            {
                // Bottom caption slot; its height plus gap is reserved below the chart.
                _Captions[2] = (value == null ? "" : value);
                Invalidate();
            }
        }
        /// <summary>
        /// Caption left from the chart
        /// </summary>
        [Category("PolarChart2D"), Description("Caption left from the chart"), DefaultValue(""), RefreshProperties(RefreshProperties.Repaint)]
        public string LeftCaption
        {
            get
            {
                return _Captions[3];
            }
            set
            {
                // Left caption slot; its width is reserved on the left in the layout.
                _Captions[3] = (value == null ? "" : value);
                Invalidate();
            }
        }
        /// <summary>
        /// Gap in Pixel between Chart (or Label) and the Axis-Captions
        /// </summary>
        [Category("PolarChart2D"), DefaultValue(0), Description("Gap in Pixel between Chart (or Label) and the Captions"), RefreshProperties(RefreshProperties.Repaint)]
        public int CaptionGap
        {
            get
            {
                return _GapCaptionChart;
            }
            set
            {
                // Used for all four captions, both in the layout and in PaintChart.
                if (this._GapCaptionChart != value)
                {
                    _GapCaptionChart = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Font for the captions
        /// </summary>
        [Category("PolarChart2D"), Description("Font for the captions"), RefreshProperties(RefreshProperties.Repaint)]
        public Font Font_Caption
        {
            get
            {
                // Unset means the control's Font.
                if (_Font_Caption == null)
                    return Font;
                else
                    return _Font_Caption;
            }
            set
            {
                // Every assignment repaints, even with the same font.
                _Font_Caption = value;
                Invalidate();
            }
        }
        #endregion
        #region Boilerplate code
        /// <summary>
        /// Designer component container, disposed with the control if present.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        //Required by the Component Designer
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        //NOTE: The following procedure is required by the Component Designer
        //It can be modified using the Component Designer.  
        //Do not modify it using the code editor.
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            //PolarChart2D
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(100, 100);
            this.Name = "PolarChart2D";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
