/*
 * Draws a two-dimensional chart as a Windows Forms control: a plot rectangle framed by an X axis,
 * a left Y axis and an optional right Y axis, with tick marks, tick labels, axis captions, a
 * title, grid lines and a list of caller-supplied layers. On screen, OnPaint raises BeforePaint,
 * then UpdateLayout runs CalculateLayout on the control's size and stores the plot rectangle,
 * cloned axes and data-to-pixel transformers in fields, and Draw paints from them. RenderTo and
 * RenderBitmap run the same CalculateLayout and Draw on local results for any target size, and
 * raise BeforeBitmap instead. Mouse events reuse the stored layout through HitTest and the inverse
 * transforms. Drawing, layout and many setters take the syncRoot lock, which the same thread may
 * re-enter when these methods call one another.
 */
namespace Charting
{
    using ALSAZO.GUI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// ParentControlDesigner lets the Windows Forms designer drop child controls onto the chart at
    /// design time.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class ChartControl : UserControl
    {
        /// <summary>
        /// The three axis fields are replaced on every on-screen layout. UpdateLayout passes them
        /// as out arguments to CalculateLayout, which assigns clones of the current axes to them.
        /// After the next paint, a reference obtained earlier from XAxis, LeftYAxis or RightYAxis
        /// is no longer the instance being drawn.
        /// </summary>
        private Axis xAxis;
        private Axis leftYAxis;
        private Axis rightYAxis;
        /// <summary>
        /// Plot rectangle from the last on-screen layout, in content coordinates before the
        /// AutoScroll offset. HitTest and the ChartArea property read it, and it stays empty until
        /// the first layout.
        /// </summary>
        private Rectangle chartArea;
        /// <summary>
        /// Lower bound in pixels for the plot rectangle and for the lengths passed to the axis
        /// renderers. A control smaller than its margins and axes still yields a 40 × 20 plot
        /// instead of a zero or negative size.
        /// </summary>
        private Size minimumChartSize;
        private bool equalScale;
        private bool showRightYAxis;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, UpdateLayout skips relayout
        /// and painting reuses the previous layout.
        /// </summary>
        private int updateCount;
        private Padding chartMargin;
        /// <summary>
        /// Cached height of the sample text "Xg" in TickLabelFont, reserved below the X axis for
        /// one row of tick labels. The constructor, the TickLabelFont setter and OnFontChanged
        /// refresh it.
        /// </summary>
        private int tickLabelHeight;
        private List<LayerForChart> layers = new List<LayerForChart>();
        /// <summary>
        /// Layer before whose Paint call the grid lines are drawn. Grid lines appear only when this
        /// layer is in Layers and visible, and, for a Plot2 layer, only while the right axis is
        /// shown.
        /// </summary>
        private LayerForChart gridLayer;
        /// <summary>
        /// Lock shared by drawing, layout, layer access and several property setters. RenderBitmap
        /// calls RenderTo, which calls Draw, and each takes the lock again. Monitor allows this
        /// because the lock is re-entrant for the thread that owns it.
        /// </summary>
        private object syncRoot = new object();
        private string title;
        private int titleGap;
        private bool autoShrinkTitleFont;
        private Color titleColor;
        /// <summary>
        /// Font fields left null fall back to the control's Font through their property getters.
        /// The ShouldSerialize methods below treat null as the default.
        /// </summary>
        private Font axisCaptionFont;
        private Font titleFont;
        private Color gridColor;
        /// <summary>
        /// Applied to the Graphics before the frame is drawn, and again inside each layer's
        /// container.
        /// </summary>
        private SmoothingMode smoothingMode;
        private SolidBrush axisTextBrush;
        private Pen axisPen;
        /// <summary>
        /// Backing delegates for the three events. The synchronized accessors lock on the control
        /// instance, not on syncRoot.
        /// </summary>
        private LayerMovedHandler mouseAction;
        private LayerChangedHandler beforePaint;
        private LayerChangedHandler beforeBitmap;
        /// <summary>
        /// Data-to-pixel mappings from the last on-screen layout. leftTransformer stays null until
        /// the first layout, which keeps OnPaint and the mouse events idle. rightTransformer is a
        /// default MatrixTransformer whenever the right axis is hidden.
        /// </summary>
        private MatrixTransformer leftTransformer;
        private MatrixTransformer rightTransformer;
        private Font tickLabelFont;
        private Color plotBackColor;
        private IContainer components;

        /// <summary>
        /// Raised only once a layout exists. The arguments carry the region from HitTest, the
        /// scroll-corrected point and, inside the plot, data coordinates for the left axis and, if
        /// shown, the right axis.
        /// </summary>
        [Description("Occures on any mouseaction on the chart. Arguments contains information about respective ChartArea, real coordinates and type of event."), Category("Chart2D")]
        public event LayerMovedHandler MouseAction
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.mouseAction += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.mouseAction -= value;
            }
        }

        /// <summary>
        /// A handler cancels on-screen drawing by setting IsSelected on the SelectionEventArgs. The
        /// control then neither updates its layout nor draws after base.OnPaint.
        /// </summary>
        [Category("Chart2D"), Description("Wird ausgelöst, bevor das Diagramm gezeichnet wird. Der Zeichenvorgang kann abgebrochen werden.")]
        public event LayerChangedHandler BeforePaint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.beforePaint += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.beforePaint -= value;
            }
        }

        /// <summary>
        /// Uses the same cancel mechanism for RenderTo. The target is then left filled white, so
        /// RenderBitmap returns a blank bitmap.
        /// </summary>
        [Category("Chart2D"), Description("Wird ausgelöst, bevor das Diagramm als Bitmap ausgegeben wird. Der Zeichenvorgang kann abgebrochen werden.")]
        public event LayerChangedHandler BeforeBitmap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.beforeBitmap += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.beforeBitmap -= value;
            }
        }

        /// <summary>
        /// Field defaults are set before InitializeComponent, and tickLabelHeight is measured last
        /// so it uses the font in effect afterwards. The grid default is black at alpha 30, a faint
        /// overlay; ResetGridColor and ShouldSerializeGridColor use the same value.
        /// </summary>
        public ChartControl()
        {
            this.minimumChartSize = new Size(40, 20);
            this.syncRoot = new object();
            this.title = "";
            this.titleColor = Color.Empty;
            this.gridColor = Color.Empty;
            this.smoothingMode = SmoothingMode.AntiAlias;
            this.axisTextBrush = new SolidBrush(Color.Black);
            this.axisPen = Pens.Black;
            this.plotBackColor = Color.Empty;
            this.xAxis = new Axis();
            this.leftYAxis = new Axis();
            this.rightYAxis = new Axis();
            // UserPaint with AllPaintingInWmPaint routes all drawing through OnPaint.
            // OptimizedDoubleBuffer draws into an off-screen buffer first, which avoids flicker on
            // the frequent Invalidate calls.
            base.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            base.UpdateStyles();
            this.gridColor = Color.FromArgb(30, 0, 0, 0);
            this.equalScale = false;
            this.updateCount = 0;
            this.chartMargin = new Padding(5, 10, 5, 5);
            this.layers = new List<LayerForChart>();
            this.InitializeComponent();
            this.tickLabelHeight = Static.GetStringHeight("Xg", this.TickLabelFont);
        }

        /// <summary>
        /// Renders the chart at any size into a new bitmap, which the caller owns and must dispose.
        /// Width and height must be positive, or the Bitmap constructor throws.
        /// </summary>
        public Bitmap RenderBitmap(int width, int height)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                Bitmap bitmap = new Bitmap(width, height);
                // The Graphics is disposed when this block ends, while the bitmap it drew into is
                // returned.
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    this.RenderTo(graphics, width, height);
                }
                return bitmap;
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Draws onto any Graphics at the given size without touching the on-screen layout.
        /// CalculateLayout writes into locals here, so axes, ticks and transforms are recomputed
        /// for this size, and the stored chartArea and transformers stay as they were.
        /// </summary>
        public void RenderTo(Graphics graphics, int width, int height)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                MatrixTransformer transformLeft;
                MatrixTransformer transformRight;
                Axis axisX;
                Axis axisLeft;
                Axis axisRight;
                Rectangle rectangle;
                // Filling white before the cancel check means a cancelled render still leaves a
                // white image rather than whatever the Graphics held.
                graphics.FillRectangle(Brushes.White, 0, 0, width + 1, height + 1);
                // BeforeBitmap is raised here, not BeforePaint, so handlers can treat exported
                // images differently from screen painting.
                if (this.beforeBitmap != null)
                {
                    SelectionEventArgs args = new SelectionEventArgs();
                    this.beforeBitmap(this, args);
                    if (args.IsSelected)
                    {
                        return;
                    }
                }
                this.CalculateLayout(width, height, out rectangle, out axisX, out axisLeft, out axisRight, out transformLeft, out transformRight);
                this.Draw(graphics, rectangle, axisX, axisLeft, axisRight, transformLeft, transformRight);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Renders at the current ClientSize. Unlike UpdateLayout, it ignores AutoScrollMinSize, so
        /// a scrollable chart is rendered at its visible size. A zero client size makes the Bitmap
        /// constructor throw. The caller disposes the returned bitmap.
        /// </summary>
        public Bitmap RenderClientBitmap()
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                Size clientSize = base.ClientSize;
                Bitmap bitmap = new Bitmap(clientSize.Width, base.ClientSize.Height);
                Graphics g = Graphics.FromImage(bitmap);
                g.FillRectangle(Brushes.White, -1, -1, bitmap.Width + 2, bitmap.Height + 2);
                this.RenderTo(g, bitmap.Width, bitmap.Height);
                return bitmap;
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        [Category("Chart2D"), RefreshProperties(RefreshProperties.Repaint), TypeConverter(typeof(ScaleConverter)), Description("Test for X-Axis-Definition")]
        public Axis XAxis
        {
            get
            {
                return this.xAxis;
            }
            set
            {
                // The swap happens under the lock, so a paint in progress finishes with the old
                // axis. A repaint is requested only when the new value differs.
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    if (this.xAxis != value)
                    {
                        this.xAxis = value;
                        base.Invalidate();
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        [Description("Gap between chart and title in pixel"), DefaultValue(0), Category("Chart2D")]
        public int TitleGap
        {
            get
            {
                return this.titleGap;
            }
            set
            {
                // TitleGap is added to the measured title height in CalculateLayout, which pushes
                // the plot down by that many pixels.
                if (this.titleGap != value)
                {
                    this.titleGap = value;
                    base.Invalidate();
                }
            }
        }

        [TypeConverter(typeof(ScaleConverter)), NotifyParentProperty(true), Category("Chart2D"), Description("Left Y-Axis-Definition")]
        public Axis LeftYAxis
        {
            get
            {
                return this.leftYAxis;
            }
            set
            {
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    if (this.leftYAxis != value)
                    {
                        this.leftYAxis = value;
                        base.Invalidate();
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        [TypeConverter(typeof(ScaleConverter)), Category("Chart2D"), Description("Right Y-Axis-Definition")]
        public Axis RightYAxis
        {
            get
            {
                return this.rightYAxis;
            }
            set
            {
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    if (this.rightYAxis != value)
                    {
                        this.rightYAxis = value;
                        base.Invalidate();
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        [Category("Chart2D"), Description("Font for Tick-Labels (X and Y)")]
        public Font TickLabelFont
        {
            get
            {
                // With no font of its own, the tick labels follow the control's Font, and
                // OnFontChanged keeps tickLabelHeight in step with it.
                if (this.tickLabelFont == null)
                {
                    return this.Font;
                }
                return this.tickLabelFont;
            }
            set
            {
                // A null current font always takes the branch. The cached label height is
                // remeasured with the effective font, so setting null returns to the control's
                // Font and its height.
                Font font = this.tickLabelFont;
                if (font == null || !font.Equals(value))
                {
                    this.tickLabelFont = value;
                    this.tickLabelHeight = Static.GetStringHeight("Xg", this.TickLabelFont);
                    base.Invalidate();
                }
            }
        }

        [Category("Chart2D"), Description("Font for Caption of the axes")]
        public Font AxisCaptionFont
        {
            get
            {
                if (this.axisCaptionFont == null)
                {
                    return this.Font;
                }
                return this.axisCaptionFont;
            }
            set
            {
                // The font is stored either way, but a repaint is requested only when at least one
                // axis has a caption, since captions are the only text drawn with this font.
                Font font = this.axisCaptionFont;
                if (font == null || !font.Equals(value))
                {
                    this.axisCaptionFont = value;
                    if ((this.xAxis.Caption != "") || (this.LeftYAxis.Caption != "") || (this.RightYAxis.Caption != ""))
                    {
                        base.Invalidate();
                    }
                }
            }
        }

        [Description("Font for the title of the chart"), Category("Chart2D")]
        public Font TitleFont
        {
            get
            {
                if (this.titleFont == null)
                {
                    return this.Font;
                }
                return this.titleFont;
            }
            set
            {
                // Draw skips the title while Title is empty, so changing the font then needs no
                // repaint.
                Font font = this.titleFont;
                if (font != null && font.Equals(value))
                {
                    return;
                }
                this.titleFont = value;
                if (this.Title == "")
                    return;
                base.Invalidate();
            }
        }

        [Editor(typeof(ColorEditor), typeof(UITypeEditor)), DefaultValue(null), Category("Chart2D"), Description("BackColor for Plot-Area")]
        public Color PlotBackColor
        {
            get
            {
                // Color.Empty means the plot follows the control's BackColor until a color of its
                // own is set.
                if (this.plotBackColor.IsEmpty)
                {
                    return this.BackColor;
                }
                return this.plotBackColor;
            }
            set
            {
                this.plotBackColor = value;
                this.Invalidate();
            }
        }

        [Category("Chart2D"), Description("Color for Grid-Lines"), Editor(typeof(ColorPickerEditor), typeof(UITypeEditor))]
        public Color GridColor
        {
            get
            {
                // Color.Empty makes the getter report ForeColor.
                if (this.gridColor.IsEmpty)
                {
                    return this.ForeColor;
                }
                return this.gridColor;
            }
            set
            {
                this.gridColor = value;
                this.Invalidate();
            }
        }

        [Editor(typeof(ColorPickerEditor), typeof(UITypeEditor)), Category("Chart2D"), Description("Color for axis and ticks")]
        public Color AxisPenColor
        {
            set
            {
                // A new pen is created on every set, and nothing is invalidated, so the new color
                // shows on the next repaint.
                this.axisPen = new Pen(value);
            }
            get
            {
                return this.axisPen.Color;
            }
        }

        [Category("Chart2D"), Description("Color for axis text"), Editor(typeof(ColorPickerEditor), typeof(UITypeEditor))]
        public Color AxisTextColor
        {
            get
            {
                return this.axisTextBrush.Color;
            }
            set
            {
                // As with AxisPenColor, the new brush takes effect on the next repaint, since
                // nothing is invalidated here.
                this.axisTextBrush = new SolidBrush(value);
            }
        }

        [DefaultValue(typeof(SmoothingMode), "AntiAlias"), Description("Default SmootingMode for Grid- and LayerPaint"), Category("Chart2D")]
        public SmoothingMode DefaultSmoothingMode
        {
            get
            {
                // Graphics does not accept SmoothingMode.Invalid, so the getter swaps it for
                // AntiAlias through the setter, which also repaints.
                if (this.smoothingMode == SmoothingMode.Invalid)
                {
                    this.DefaultSmoothingMode = SmoothingMode.AntiAlias;
                }
                return this.smoothingMode;
            }
            set
            {
                if (this.smoothingMode != value)
                {
                    this.smoothingMode = value;
                    base.Invalidate();
                }
            }
        }

        [Category("Chart2D"), Description("Bestimmt, ob die rechte Y-Achse angezeigt werden soll."), DefaultValue(false)]
        public bool ShowRightYAxis
        {
            get
            {
                return this.showRightYAxis;
            }
            set
            {
                // Turning this on makes CalculateLayout build the right axis renderer and
                // transform and reserve width for them. It also turns off EqualScale, and Draw
                // then paints Plot2 layers and the right-axis ticks, labels, caption and grid
                // lines.
                bool showRightYAxis = this.showRightYAxis;
                if (showRightYAxis != value)
                {
                    this.showRightYAxis = value;
                    base.Invalidate();
                }
            }
        }

        /// <summary>
        /// Grid lines of the X axis and the left Y axis together.
        /// </summary>
        [Category("Chart2D"), Description("Shows the grid lines of the X axis and the left Y axis."), DefaultValue(true)]
        public bool ShowGrid
        {
            // The getter is false if either axis has grid lines off. The setter writes both axes
            // and leaves the right axis's grid setting alone.
            get
            {
                return this.xAxis.ShowGridLines && this.leftYAxis.ShowGridLines;
            }
            set
            {
                this.xAxis.ShowGridLines = value;
                this.leftYAxis.ShowGridLines = value;
                base.Invalidate();
            }
        }

        [Category("Chart2D"), Description("Margin around the MainChart. Should have sufficient space for overlapping Tick-Labels.")]
        public Padding ChartMargin
        {
            get
            {
                return this.chartMargin;
            }
            set
            {
                // Margins lie outside everything else: the title starts at Top, the left axis
                // block at Left, and the HitTest bands stop at the margins.
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    if (!this.chartMargin.Equals(value))
                    {
                        this.chartMargin = value;
                        base.Invalidate();
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        [Description("Title for Plot"), Category("Chart2D"), DefaultValue("")]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                // Titles compare by string value. An empty title suppresses title drawing in Draw
                // and the Title region in HitTest.
                bool changed = this.title != value;
                if (changed)
                {
                    this.title = value;
                    base.Invalidate();
                }
            }
        }

        [DefaultValue(false), Category("Chart2D"), Description("Automatically allow an decrease of the title font, so that the title fits the width of chart area.")]
        public bool AutoShrinkTitleFont
        {
            get
            {
                return this.autoShrinkTitleFont;
            }
            set
            {
                // When on, both CalculateLayout and Draw scale the title font by plot width over
                // title width, and layout gives the saved height back to the plot.
                bool autoShrinkTitleFont = this.autoShrinkTitleFont;
                if (autoShrinkTitleFont != value)
                {
                    this.autoShrinkTitleFont = value;
                    base.Invalidate();
                }
            }
        }

        [Category("Chart2D"), Description("Font-Color for Chart-Title"), Editor(typeof(ColorEditor), typeof(UITypeEditor))]
        public Color TitleColor
        {
            get
            {
                if (this.titleColor.IsEmpty)
                {
                    return this.ForeColor;
                }
                return this.titleColor;
            }
            set
            {
                this.titleColor = value;
                this.Invalidate();
            }
        }

        [Browsable(false)]
        public Rectangle ChartArea
        {
            // Returns the last on-screen plot rectangle in content coordinates. RenderTo layouts
            // do not change it.
            get
            {
                return this.chartArea;
            }
        }

        /// <summary>
        /// Each call should be matched by EndUpdate. Until the last EndUpdate, UpdateLayout keeps
        /// the old layout, so several property changes cause a single relayout.
        /// </summary>
        public void BeginUpdate()
        {
            this.updateCount++;
        }

        public void EndUpdate()
        {
            // Clamping at zero makes an unmatched EndUpdate harmless. For example, two BeginUpdate
            // calls then one EndUpdate leave 1 and no repaint; the second EndUpdate reaches 0 and
            // invalidates.
            this.updateCount = Math.Max(0, this.updateCount - 1);
            if (this.updateCount == 0)
            {
                this.Invalidate();
            }
        }

        [Category("Chart2D"), Description("Only for One-Plot-Chart. If true, X- and Y-Scalefactors are the same."), DefaultValue(false)]
        public bool EqualScale
        {
            get
            {
                return this.equalScale;
            }
            set
            {
                // CalculateLayout honours this only while ShowRightYAxis is false. It widens
                // whichever axis has fewer data units per pixel.
                bool equalScale = this.equalScale;
                if (equalScale != value)
                {
                    this.equalScale = value;
                    base.Invalidate();
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // UpdateLayout does nothing while the control is hidden, so becoming visible needs a
            // repaint to compute a current layout.
            base.OnVisibleChanged(e);
            base.Invalidate();
        }

        /// <summary>
        /// Until the first layout sets leftTransformer, no event is raised, because
        /// CreateMouseEventArgs needs the transformers and chartArea from that layout.
        /// </summary>
        private void RaiseMouseAction(ChartMouseButtonState action, MouseEventArgs e)
        {
            LayerMovedHandler handler = this.mouseAction;
            if (handler != null)
            {
                if (this.leftTransformer != null)
                {
                    this.mouseAction(this, this.CreateMouseEventArgs(action, e));
                }
            }
        }

        /// <summary>
        /// Builds the event arguments from the stored on-screen layout, not from any RenderTo
        /// layout.
        /// </summary>
        private ChartMouseEventArgs CreateMouseEventArgs(ChartMouseButtonState action, MouseEventArgs e)
        {
            Point autoScrollPosition = base.AutoScrollPosition;
            // AutoScrollPosition is zero or negative when scrolled, so subtracting it turns client
            // coordinates into the unscrolled content coordinates used by chartArea. For example,
            // scrolled 30 pixels down, AutoScrollPosition.Y is -30 and a click at e.Y = 10 becomes
            // 40.
            int x = e.X - autoScrollPosition.X;
            autoScrollPosition = base.AutoScrollPosition;
            Point point = new Point(x, e.Y - autoScrollPosition.Y);
            ChartMouseAction area = this.HitTest(point.X, point.Y);
            PointF leftValue = PointF.Empty;
            PointF rightValue = PointF.Empty;
            // Data coordinates are computed only inside the plot; elsewhere both stay
            // PointF.Empty. The right value also stays empty while the right axis is hidden.
            if (area == ChartMouseAction.PlotArea)
            {
                leftValue = this.leftTransformer.InverseTransformPoint(point);
                if (this.ShowRightYAxis)
                {
                    rightValue = this.rightTransformer.InverseTransformPoint(point);
                }
            }
            return new ChartMouseEventArgs(action, e, area, point, leftValue, rightValue, this.leftTransformer, this.rightTransformer);
        }

        /// <summary>
        /// Tests regions in a fixed order and returns the first hit: the plot, then the band below
        /// it, the band to its left, the band to its right if the right axis is shown, and the band
        /// above it if a title is set. Corners and margins give None.
        /// </summary>
        private ChartMouseAction HitTest(int x, int y)
        {
            if (this.chartArea.Contains(x, y))
            {
                return ChartMouseAction.PlotArea;
            }
            // The X-axis band spans the plot's width, from its bottom edge down to the bottom
            // margin.
            if (new Rectangle(this.chartArea.Left, this.chartArea.Bottom, this.chartArea.Width,
                              base.ClientSize.Height - this.chartArea.Bottom - this.ChartMargin.Bottom).Contains(x, y))
            {
                return ChartMouseAction.XAxis;
            }
            // The left band runs from the left margin to the plot's left edge, over the plot's
            // height.
            if (new Rectangle(this.ChartMargin.Left, this.chartArea.Top, this.chartArea.Left - this.ChartMargin.Left, this.chartArea.Height).
                    Contains(x, y))
            {
                return ChartMouseAction.LeftYAxis;
            }
            if (this.ShowRightYAxis)
            {
                if (new Rectangle(this.chartArea.Right, this.chartArea.Top, base.ClientSize.Width - this.chartArea.Right - this.ChartMargin.Right,
                                  this.chartArea.Height).Contains(x, y))
                {
                    return ChartMouseAction.RightYAxis;
                }
            }
            if (this.Title != "")
            {
                // The title band lies between the top margin and the plot's top edge. With an
                // empty title this area reports None.
                if (new Rectangle(this.chartArea.Left, this.ChartMargin.Top, this.chartArea.Width, this.chartArea.Top - this.ChartMargin.Top).
                        Contains(x, y))
                {
                    return ChartMouseAction.Title;
                }
            }
            return ChartMouseAction.None;
        }

        /// <summary>
        /// Paints in a fixed order, so later steps cover earlier ones: plot background and frame;
        /// ticks and labels for the left, right and X axes; title; captions; design-time sample
        /// curves; then each layer, with grid lines inserted before the grid layer. Ticks.GetTicks
        /// supplies the labelled ticks that feed labels and grid lines, and GetMinorTicks supplies
        /// the tick marks.
        /// </summary>
        private void Draw(Graphics graphics, Rectangle area, Axis axisX, Axis axisLeft, Axis axisRight, MatrixTransformer transformLeft, MatrixTransformer transformRight)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                graphics.SmoothingMode = this.DefaultSmoothingMode;
                // One brush is reused for the background, title and captions by changing its
                // color, and it is disposed in the matching finally.
                SolidBrush solidBrush = new SolidBrush(Color.White);
                try
                {
                    solidBrush.Color = this.PlotBackColor;
                    graphics.FillRectangle(solidBrush, area);
                    graphics.DrawRectangle(this.axisPen, area);
                    Pen gridPen = new Pen(this.gridColor);
                    try
                    {
                        // Each tick is placed by mapping a data point through the transformer.
                        // Only ticks whose pixel lands within the plot's extent are drawn, so
                        // ticks outside the laid-out range are skipped.
                        AxisTickLabel[] leftLabels = axisLeft.Ticks.GetTicks();
                        AxisTickLabel[] leftTicks = axisLeft.Ticks.GetMinorTicks();
                        if (leftTicks != null && leftTicks.Length > 0)
                        {
                            // Pinning X to LayoutMinimumValue maps every left tick onto the plot's
                            // left edge. Each mark is drawn outward by the length GetTickLength
                            // returns for its kind.
                            PointF value = new PointF(axisX.LayoutMinimumValue, leftTicks[0].Value);
                            for (int i = 0; i < leftTicks.Length; i++)
                            {
                                value.Y = leftTicks[i].Value;
                                Point point = transformLeft.TransformPoint(value);
                                if (point.Y >= area.Y && point.Y <= area.Bottom)
                                {
                                    graphics.DrawLine(this.axisPen, point.X - axisLeft.GetTickLength(leftTicks[i].Kind), point.Y, point.X, point.Y);
                                }
                            }
                        }
                        if (leftLabels != null && leftLabels.Length > 0)
                        {
                            PointF value = new PointF(axisX.LayoutMinimumValue, 0f);
                            for (int i = 0; i < leftLabels.Length; i++)
                            {
                                value.Y = leftLabels[i].Value;
                                Point point = transformLeft.TransformPoint(value);
                                // Labels with empty text are skipped. The others get the axis
                                // Prefix and Suffix and are anchored at the outer end of the major
                                // tick with Static.StringFormatRightCenter.
                                if ((leftLabels[i].Label != "") && (point.Y >= area.Y && point.Y <= area.Bottom))
                                {
                                    graphics.DrawString(string.Concat(((AxisTickStyle) axisLeft).Prefix, leftLabels[i].Label, ((AxisTickStyle) axisLeft).Suffix),
                                                        this.TickLabelFont, this.axisTextBrush,
                                                        (float) (point.X - ((AxisTickStyle) axisLeft).MajorTickLength), (float) point.Y,
                                                        Static.StringFormatRightCenter);
                                }
                            }
                        }
                        // rightLabels stays null while the right axis is hidden, which also keeps
                        // the right-axis grid lines out further down.
                        AxisTickLabel[] rightLabels = null;
                        if (this.ShowRightYAxis)
                        {
                            rightLabels = axisRight.Ticks.GetTicks();
                            AxisTickLabel[] rightTicks = axisRight.Ticks.GetMinorTicks();
                            if (rightTicks != null && rightTicks.Length > 0)
                            {
                                // LayoutMaximumValue maps to the plot's right edge, so right ticks
                                // grow outward to the right.
                                PointF value = new PointF(axisX.LayoutMaximumValue, rightTicks[0].Value);
                                for (int i = 0; i < rightTicks.Length; i++)
                                {
                                    value.Y = rightTicks[i].Value;
                                    Point point = transformRight.TransformPoint(value);
                                    if (point.Y >= area.Y && point.Y <= area.Bottom)
                                    {
                                        graphics.DrawLine(this.axisPen, point.X, point.Y, point.X + axisRight.GetTickLength(rightTicks[i].Kind), point.Y);
                                    }
                                }
                            }
                            if (rightLabels != null && rightLabels.Length > 0)
                            {
                                PointF value = new PointF(axisX.LayoutMaximumValue, 0f);
                                for (int i = 0; i < rightLabels.Length; i++)
                                {
                                    value.Y = rightLabels[i].Value;
                                    Point point = transformRight.TransformPoint(value);
                                    if ((rightLabels[i].Label != "") && (point.Y >= area.Y && point.Y <= area.Bottom))
                                    {
                                        // The anchor is moved past the tick by GetLabelSize, the
                                        // label width reserved in CalculateLayout, so the
                                        // right-aligned text fills that reserved column starting
                                        // at the tick end.
                                        graphics.DrawString(string.Concat(((AxisTickStyle) axisRight).Prefix, rightLabels[i].Label, ((AxisTickStyle) axisRight).Suffix),
                                                            this.TickLabelFont, this.axisTextBrush,
                                                            (float) (point.X + ((AxisTickStyle) axisRight).MajorTickLength + axisRight.Ticks.GetLabelSize()),
                                                            (float) point.Y, Static.StringFormatRightCenter);
                                    }
                                }
                            }
                        }
                        AxisTickLabel[] xLabels = axisX.Ticks.GetTicks();
                        AxisTickLabel[] xTicks = axisX.Ticks.GetMinorTicks();
                        if (xTicks != null && xTicks.Length > 0)
                        {
                            // Pinning Y to the left axis's LayoutMinimumValue puts X ticks on the
                            // bottom edge, drawn downward. X positions always go through
                            // transformLeft.
                            PointF value = new PointF(xTicks[0].Value, axisLeft.LayoutMinimumValue);
                            for (int i = 0; i < xTicks.Length; i++)
                            {
                                value.X = xTicks[i].Value;
                                Point point = transformLeft.TransformPoint(value);
                                if (point.X >= area.Left && point.X <= area.Right)
                                {
                                    graphics.DrawLine(this.axisPen, point.X, point.Y, point.X, point.Y + axisX.GetTickLength(xTicks[i].Kind));
                                }
                            }
                        }
                        if (xLabels != null && xLabels.Length > 0)
                        {
                            PointF value = new PointF(0f, axisLeft.LayoutMinimumValue);
                            for (int i = 0; i < xLabels.Length; i++)
                            {
                                value.X = xLabels[i].Value;
                                Point point = transformLeft.TransformPoint(value);
                                if (((point.X >= area.Left) && (point.X <= area.Right)) && (xLabels[i].Label != ""))
                                {
                                    // X labels hang below the major tick, centered on it with
                                    // Static.StringFormatCenterTop.
                                    graphics.DrawString(string.Concat(((AxisTickStyle) axisX).Prefix, xLabels[i].Label, ((AxisTickStyle) axisX).Suffix),
                                                        this.TickLabelFont, this.axisTextBrush, (float) point.X,
                                                        (float) (point.Y + ((AxisTickStyle) axisX).MajorTickLength), Static.StringFormatCenterTop);
                                }
                            }
                        }
                        if (this.Title != "")
                        {
                            // The title font is cloned so the same Dispose call below handles both
                            // the plain font and the shrunk one.
                            Font font = (Font) this.TitleFont.Clone();
                            if (this.autoShrinkTitleFont)
                            {
                                int titleWidth = Static.GetStringWidth(this.title, this.TitleFont);
                                if (titleWidth > area.Width)
                                {
                                    // The size scales by plot width over measured title width. For
                                    // example, a 12-point title measuring 300 pixels over a
                                    // 200-pixel plot is drawn at 8 points.
                                    float emSize = this.TitleFont.Size*area.Width/titleWidth;
                                    font = new Font(this.TitleFont.FontFamily, emSize, this.TitleFont.Style, this.TitleFont.Unit,
                                                    this.TitleFont.GdiCharSet, this.TitleFont.GdiVerticalFont);
                                }
                            }
                            solidBrush.Color = this.TitleColor;
                            // The title is centered over the plot, with its top at the top margin.
                            graphics.DrawString(this.Title, font, solidBrush, area.Left + 0.5f*area.Width,
                                                (float) this.ChartMargin.Top, Static.StringFormatCenterTop);
                            font.Dispose();
                        }
                        if (axisX.Caption != "")
                        {
                            solidBrush.Color = axisX.CaptionColor;
                            // The X caption sits below the tick labels. Its offset uses the
                            // control's FontHeight as the height of the tick label row.
                            graphics.DrawString(axisX.Caption, this.AxisCaptionFont, solidBrush, (float) ((area.Left + area.Right)/2),
                                                (float) (area.Bottom + ((AxisTickStyle) axisX).MajorTickLength + this.FontHeight), Static.StringFormatCenterTop);
                        }
                        if (axisLeft.Caption != "")
                        {
                            // A graphics container confines the translate and rotate to this
                            // caption. The origin moves to the outer edge of the left labels at
                            // the plot's vertical middle. After the -90 degree rotation the text
                            // reads bottom to top, and center-bottom alignment places it just left
                            // of that origin.
                            GraphicsContainer container = graphics.BeginContainer();
                            graphics.TranslateTransform((float) (area.Left - ((AxisTickStyle) axisLeft).MajorTickLength - axisLeft.Ticks.GetLabelSize()),
                                                        (float) ((area.Top + area.Bottom)/2));
                            graphics.RotateTransform(-90f);
                            solidBrush.Color = axisLeft.CaptionColor;
                            graphics.DrawString(axisLeft.Caption, this.AxisCaptionFont, solidBrush, 0f, 0f, Static.StringFormatCenterBottom);
                            graphics.EndContainer(container);
                        }
                        if (this.ShowRightYAxis && axisRight.Caption != "")
                        {
                            // Mirrors the left caption: rotating by +90 makes the text read top to
                            // bottom, and the caption sits just right of the reserved label
                            // column, two pixels further out.
                            GraphicsContainer container2 = graphics.BeginContainer();
                            graphics.TranslateTransform(
                                (float) (area.Right + ((AxisTickStyle) axisRight).MajorTickLength + axisRight.Ticks.GetLabelSize() + 2), (float) ((area.Top + area.Bottom)/2));
                            graphics.RotateTransform(90f);
                            solidBrush.Color = axisRight.CaptionColor;
                            graphics.DrawString(axisRight.Caption, this.AxisCaptionFont, solidBrush, 0f, 0f, Static.StringFormatCenterBottom);
                            graphics.EndContainer(container2);
                        }
                        // In the designer there is no data, so a sample curve per shown Y axis
                        // shows how the current axis ranges map onto the plot.
                        if (base.DesignMode)
                        {
                            GraphicsContainer container3 = graphics.BeginContainer();
                            graphics.SmoothingMode = this.DefaultSmoothingMode;
                            // The curve is drawn in data coordinates through the transformer's
                            // matrix, inside its own container.
                            graphics.Transform = transformLeft.Transform;
                            float previousX = float.NaN;
                            float previousY = float.NaN;
                            Pen samplePen = new Pen(axisLeft.CaptionColor);
                            try
                            {
                                // The pen is scaled by the inverse of the matrix's X and Y scale
                                // factors, so its width stays near one pixel instead of one data
                                // unit.
                                samplePen.ScaleTransform(1f/graphics.Transform.Elements[0], 1f/graphics.Transform.Elements[3]);
                                // 101 points span the X layout range in hundredths. The sine's
                                // amplitude is 90 percent of half the left range, around the
                                // range's middle, so the curve stays inside the plot.
                                for (int step = 0; step <= 100; step++)
                                {
                                    float currentX = axisX.LayoutMinimumValue + axisX.LayoutRange/100f*step;
                                    float currentY =
                                        (float)
                                        ((0.5*(axisLeft.LayoutMinimumValue + axisLeft.LayoutMaximumValue)) +
                                         (((0.9*Math.Sin(step*0.062831853071795868)*axisLeft.LayoutRange)/2.0)));
                                    // NaN in previousX marks the first point, which only seeds the
                                    // polyline.
                                    if (!float.IsNaN(previousX))
                                    {
                                        graphics.DrawLine(samplePen, previousX, previousY, currentX, currentY);
                                    }
                                    previousX = currentX;
                                    previousY = currentY;
                                }
                            }
                            finally
                            {
                                if (samplePen != null)
                                {
                                    samplePen.Dispose();
                                }
                            }
                            graphics.EndContainer(container3);
                            // The right-axis sample uses a cosine at 80 percent amplitude through
                            // transformRight, so the two curves stay distinguishable.
                            if (this.ShowRightYAxis)
                            {
                                container3 = graphics.BeginContainer();
                                graphics.SmoothingMode = this.DefaultSmoothingMode;
                                graphics.Transform = transformRight.Transform;
                                previousX = float.NaN;
                                previousY = float.NaN;
                                Pen samplePen2 = new Pen(axisRight.CaptionColor);
                                try
                                {
                                    samplePen2.ScaleTransform(1f/graphics.Transform.Elements[0], 1f/graphics.Transform.Elements[3]);
                                    for (int step = 0; step <= 100; step++)
                                    {
                                        float currentX = axisX.LayoutMinimumValue + axisX.LayoutRange/100f*step;
                                        float currentY =
                                            (float)
                                            ((0.5*(axisRight.LayoutMinimumValue + axisRight.LayoutMaximumValue)) +
                                             (((0.8*Math.Cos(step*0.062831853071795868)*axisRight.LayoutRange)/2.0)));
                                        if (!float.IsNaN(previousX))
                                        {
                                            graphics.DrawLine(samplePen2, previousX, previousY, currentX, currentY);
                                        }
                                        previousX = currentX;
                                        previousY = currentY;
                                    }
                                }
                                finally
                                {
                                    if (samplePen2 != null)
                                    {
                                        samplePen2.Dispose();
                                    }
                                }
                                graphics.EndContainer(container3);
                            }
                        }
                        // Layers paint in list order. Plot2 layers are skipped while the right
                        // axis is hidden, since transformRight then holds no right-axis mapping.
                        for (int index = 0; index < this.layers.Count; index++)
                        {
                            LayerForChart layer = this.layers[index];
                            if (layer.Visible && ((layer.LayerType != LayerType.Plot2) || this.ShowRightYAxis))
                            {
                                PointF p;
                                // Grid lines go in just before the grid layer's own Paint, so
                                // earlier layers lie under the grid and this and later layers lie
                                // over it. Lines use the major ticks with strict comparisons, so a
                                // line that would fall on the frame is left out.
                                if (layer.Equals(this.GridLayer))
                                {
                                    if (((AxisTickStyle) axisX).ShowGridLines && (xLabels != null) && (xLabels.Length > 0))
                                    {
                                        p = new PointF(0f, axisLeft.LayoutMinimumValue);
                                        for (int i = 0; i < xLabels.Length; i++)
                                        {
                                            p.X = xLabels[i].Value;
                                            Point point = transformLeft.TransformPoint(p);
                                            if ((point.X > area.Left) && (point.X < area.Right))
                                            {
                                                graphics.DrawLine(gridPen, point.X, area.Top, point.X, area.Bottom);
                                            }
                                        }
                                    }
                                    if (((AxisTickStyle) axisLeft).ShowGridLines && (leftLabels != null) && (leftLabels.Length > 0))
                                    {
                                        p = new PointF(axisX.LayoutMinimumValue, 0f);
                                        for (int i = 0; i < leftLabels.Length; i++)
                                        {
                                            p.Y = leftLabels[i].Value;
                                            Point point = transformLeft.TransformPoint(p);
                                            if ((point.Y > area.Top) && (point.Y < area.Bottom))
                                            {
                                                graphics.DrawLine(gridPen, area.Left, point.Y, area.Right, point.Y);
                                            }
                                        }
                                    }
                                    // Right-axis grid lines are horizontal lines at the right
                                    // axis's major ticks, drawn with the same pen as the others.
                                    if ((this.ShowRightYAxis && ((AxisTickStyle) axisRight).ShowGridLines) && ((rightLabels != null) && (rightLabels.Length > 0)))
                                    {
                                        p = new PointF(axisX.LayoutMaximumValue, 0f);
                                        for (int i = 0; i < rightLabels.Length; i++)
                                        {
                                            p.Y = rightLabels[i].Value;
                                            Point point = transformRight.TransformPoint(p);
                                            if (point.Y > area.Top && point.Y < area.Bottom)
                                            {
                                                graphics.DrawLine(gridPen, area.Left, point.Y, area.Right, point.Y);
                                            }
                                        }
                                    }
                                }
                                // Each layer gets its own container, so its clip, transform and
                                // smoothing changes cannot leak into the next layer.
                                GraphicsContainer container4 = graphics.BeginContainer();
                                graphics.SmoothingMode = this.DefaultSmoothingMode;
                                // The clip starts one pixel inside the frame, so layer drawing
                                // stays within the plot and off its left and top frame lines.
                                graphics.SetClip(new RectangleF((float) (area.Left + 1), (float) (area.Top + 1),
                                                                (float) (area.Width - 1), (float) (area.Height - 1)));
                                // Plot1 layers draw in left-axis data coordinates and Plot2 layers
                                // in right-axis data coordinates, both clipped. Any other layer
                                // type gets no clip and keeps the pixel coordinates of the
                                // Graphics it was given.
                                switch (layer.LayerType)
                                {
                                    case LayerType.Plot1:
                                        graphics.Transform = transformLeft.Transform;
                                        break;

                                    case LayerType.Plot2:
                                        graphics.Transform = transformRight.Transform;
                                        break;

                                    default:
                                        graphics.ResetClip();
                                        break;
                                }
                                // Both transformers are passed, so any layer can convert between
                                // data and pixel coordinates itself.
                                layer.Paint(new PaintContextArgs(area, graphics, transformLeft, transformRight));
                                graphics.EndContainer(container4);
                            }
                        }
                    }
                    finally
                    {
                        if (gridPen != null)
                        {
                            gridPen.Dispose();
                        }
                    }
                }
                finally
                {
                    if (solidBrush != null)
                    {
                        solidBrush.Dispose();
                    }
                }
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        [Category("Chart2D"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Liste der darzustellenden Layer")]
        public IList<LayerForChart> Layers
        {
            // Returns the live internal list. The lock only guards reading the reference, so edits
            // made through the list are not locked; Draw picks them up on the next paint, but
            // nothing here invalidates.
            get
            {
                IList<LayerForChart> layers;
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    layers = this.layers;
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
                return layers;
            }
        }

        /// <summary>
        /// Appends under the lock without a duplicate check and without repainting. A layer added
        /// twice is painted twice.
        /// </summary>
        public void AddLayer(LayerForChart layer)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                this.layers.Add(layer);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Reads the count under the same lock Draw holds while iterating the list.
        /// </summary>
        private bool HasLayers()
        {
            bool hasLayers;
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                hasLayers = this.layers.Count > 0;
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
            return hasLayers;
        }

        /// <summary>
        /// Replaces the list rather than clearing it, so a list obtained earlier from Layers keeps
        /// its items.
        /// </summary>
        private void ClearLayers()
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                this.layers = new List<LayerForChart>();
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        [Category("Chart2D"), Description("Bestimmt, in welchem Layer das Grid gezeichnet wird (bevor die entsprechende LayerPaint-Methode aufgerufen wird)!"), DefaultValue((string) null)]
        public LayerForChart GridLayer
        {
            get
            {
                return this.gridLayer;
            }
            // The grid layer is matched in Draw with Equals. A layer that is not in Layers
            // therefore means no grid lines are drawn.
            set
            {
                object syncRoot;
                Monitor.Enter(syncRoot = this.syncRoot);
                try
                {
                    if (this.gridLayer != value)
                    {
                        this.gridLayer = value;
                        base.Invalidate();
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                // base.OnPaint runs first, raising the Paint event before BeforePaint can cancel
                // the chart drawing.
                base.OnPaint(e);
                if (this.beforePaint != null)
                {
                    SelectionEventArgs args = new SelectionEventArgs();
                    this.beforePaint(this, args);
                    if (args.IsSelected)
                    {
                        return;
                    }
                }
                this.UpdateLayout();
                // Like the mouse events, drawing waits for the first layout: a chart painted while
                // still hidden has no laid-out axes yet.
                if (this.leftTransformer == null)
                {
                    return;
                }
                // The content is shifted by AutoScrollPosition, which is zero or negative, so the
                // layout computed in content coordinates scrolls with the scrollbars.
                e.Graphics.TranslateTransform(base.AutoScrollPosition.X,
                                              (float) base.AutoScrollPosition.Y);
                this.Draw(e.Graphics, this.chartArea, this.XAxis, this.LeftYAxis, this.RightYAxis, this.leftTransformer, this.rightTransformer);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Hands the tick list to the current X axis under the lock. Nothing is invalidated, so the
        /// change appears on the next repaint; the two methods below work the same way for the Y
        /// axes.
        /// </summary>
        public void SetXAxisTicks(List<AxisTickLabel> ticks)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                this.XAxis.SetDataPoints(ticks);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        public void SetLeftAxisTicks(List<AxisTickLabel> ticks)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                this.LeftYAxis.SetDataPoints(ticks);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        public void SetRightAxisTicks(List<AxisTickLabel> ticks)
        {
            object syncRoot;
            Monitor.Enter(syncRoot = this.syncRoot);
            try
            {
                this.RightYAxis.SetDataPoints(ticks);
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// The layout depends on ClientSize, so a size change repaints, and the repaint recomputes
        /// the layout through UpdateLayout.
        /// </summary>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            base.Invalidate();
        }

        /// <summary>
        /// Only fonts left null follow the control's Font, so remeasuring and repainting are needed
        /// only when at least one of them does.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if ((this.tickLabelFont == null) || (this.axisCaptionFont == null) || (this.titleFont == null))
            {
                this.tickLabelHeight = Static.GetStringHeight("Xg", this.TickLabelFont);
                base.Invalidate();
            }
        }

        /// <summary>
        /// Returns Name, which InitializeComponent sets to Chart2D unless it is changed later.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Lays out on the larger of AutoScrollMinSize and ClientSize in each dimension, so a
        /// scrollable chart is laid out at its full content size. For example, a 300 × 200 client
        /// with AutoScrollMinSize 600 × 0 gives 600 × 200. The out arguments write the results
        /// straight into the fields.
        /// </summary>
        private void UpdateLayout()
        {
            if (base.Visible && (this.updateCount == 0))
            {
                this.CalculateLayout(Math.Max(base.AutoScrollMinSize.Width, base.ClientSize.Width),
                                     Math.Max(base.AutoScrollMinSize.Height, base.ClientSize.Height), out this.chartArea, out this.xAxis,
                                     out this.leftYAxis, out this.rightYAxis, out this.leftTransformer, out this.rightTransformer);
            }
        }

        /// <summary>
        /// Works out space in dependency order: the title and X axis block first, then the Y axis
        /// renderers, whose label widths decide the horizontal space, then the plot rectangle, the
        /// equal-scale and title-shrink adjustments, the X renderer and finally the matrices. All
        /// changes go to clones of the axes read at the start.
        /// </summary>
        private void CalculateLayout(int width, int height, out Rectangle area, out Axis axisX, out Axis axisLeft, out Axis axisRight,
                                     out MatrixTransformer transformLeft, out MatrixTransformer transformRight)
        {
            // When called from UpdateLayout, the out parameters alias the fields, so from this
            // line on this.XAxis already returns the clone.
            axisX = this.XAxis.Clone();
            axisLeft = this.LeftYAxis.Clone();
            axisRight = this.RightYAxis.Clone();
            // Stays a default transformer unless the right axis is shown.
            transformRight = new MatrixTransformer();
            int xCaptionHeight = Static.GetStringHeight(axisX.Caption, this.AxisCaptionFont);
            int titleHeight = Static.GetStringHeight(this.Title, this.TitleFont) + this.TitleGap;
            // Height of the X axis block: major tick, one tick label row and the caption. For
            // example, a 5-pixel tick, 15-pixel labels and a zero caption height give 20.
            int xAxisHeight = ((AxisTickStyle) axisX).MajorTickLength + this.tickLabelHeight + xCaptionHeight;
            // The Y renderer needs the plot height before the plot exists. For example, with
            // height 243, margins 10 and 5, a zero title block and the 20-pixel X block, it gets
            // 243 − 20 − 0 − 10 − 5 = 208, never below 20.
            axisLeft.CreateRenderer(false, Math.Max(this.minimumChartSize.Height, height - xAxisHeight - titleHeight - this.chartMargin.Top - this.chartMargin.Bottom), this.TickLabelFont);
            int leftCaptionHeight = Static.GetStringHeight(axisLeft.Caption, this.AxisCaptionFont);
            // The left block is 1 pixel plus the label width from the renderer, the major tick and
            // the caption's text height, which becomes a width once the caption is rotated.
            int leftAxisWidth = 1 + axisLeft.Ticks.GetLabelSize() + ((AxisTickStyle) axisLeft).MajorTickLength + leftCaptionHeight;
            int rightAxisWidth = 0;
            if (this.ShowRightYAxis)
            {
                int rightCaptionHeight = Static.GetStringHeight(this.RightYAxis.Caption, this.AxisCaptionFont);
                axisRight.CreateRenderer(false, Math.Max(this.minimumChartSize.Height, height - xAxisHeight - titleHeight - this.chartMargin.Top - this.chartMargin.Bottom),
                                         this.TickLabelFont);
                rightAxisWidth = axisRight.Ticks.GetLabelSize() + ((AxisTickStyle) axisRight).MajorTickLength + rightCaptionHeight;
            }
            // The -1 keeps the frame inside the target, since DrawRectangle covers one pixel more
            // than its width and height. For example, width 385, margins 5 and 5, a 40-pixel left
            // block and no right axis give 385 − 5 − 5 − 40 − 0 − 1 = 334.
            area = new Rectangle(this.chartMargin.Left + leftAxisWidth, this.chartMargin.Top + titleHeight,
                                 Math.Max(this.minimumChartSize.Width, width - this.chartMargin.Left - this.chartMargin.Right - leftAxisWidth - rightAxisWidth - 1),
                                 Math.Max(this.minimumChartSize.Height, height - this.chartMargin.Top - this.chartMargin.Bottom - xAxisHeight - titleHeight - 1));
            if (this.EqualScale && !this.ShowRightYAxis)
            {
                // Scales are data units per pixel. If Y is denser, the left axis is asked to
                // expand to Range × xScale / yScale. For example, an X range of 100 over 400
                // pixels gives 0.25 and a Y range of 10 over 200 gives 0.05, so the requested Y
                // range is 10 × 0.25 / 0.05 = 50, which is 0.25 per pixel.
                float xScale = axisX.Range/((float) area.Width);
                float yScale = axisLeft.Range/((float) area.Height);
                if (yScale < xScale)
                {
                    axisLeft.ApplyExpansion(axisLeft.Range*xScale/yScale);
                    // A wider range can change label widths, so the left renderer, the left block
                    // width and the plot rectangle are recomputed.
                    axisLeft.CreateRenderer(false, Math.Max(this.minimumChartSize.Height, height - xAxisHeight - titleHeight - this.chartMargin.Top - this.chartMargin.Bottom),
                                            this.TickLabelFont);
                    leftCaptionHeight = Static.GetStringHeight(axisLeft.Caption, this.AxisCaptionFont);
                    leftAxisWidth = 1 + axisLeft.Ticks.GetLabelSize() + ((AxisTickStyle) axisLeft).MajorTickLength + leftCaptionHeight;
                    area = new Rectangle(this.chartMargin.Left + leftAxisWidth, this.chartMargin.Top + titleHeight,
                                         Math.Max(this.minimumChartSize.Width, width - this.chartMargin.Left - this.chartMargin.Right - leftAxisWidth - rightAxisWidth - 1),
                                         Math.Max(this.minimumChartSize.Height, height - this.chartMargin.Top - this.chartMargin.Bottom - xAxisHeight - titleHeight - 1));
                }
            }
            if (this.AutoShrinkTitleFont)
            {
                // Layout shrinks the title the same way Draw does and gives the saved height back
                // to the plot by raising its top. For example, a title 20 pixels high that
                // measures 14 after shrinking adds 6 pixels to the plot.
                Size titleSize = Static.GetStringSize(this.title, this.TitleFont);
                if (titleSize.Width > area.Width)
                {
                    float emSize = this.TitleFont.Size*area.Width/titleSize.Width;
                    Font font = new Font(this.TitleFont.FontFamily, emSize, this.TitleFont.Style, this.TitleFont.Unit,
                                         this.TitleFont.GdiCharSet, this.TitleFont.GdiVerticalFont);
                    Size shrunkSize = Static.GetStringSize(this.title, font);
                    int difference = titleSize.Height - shrunkSize.Height;
                    area = new Rectangle(area.Left, area.Top - difference, area.Width, area.Height + difference);
                }
            }
            // The X renderer comes last because its length depends on both Y axis block widths. It
            // is passed true where the Y axes are passed false.
            axisX.CreateRenderer(true, Math.Max(this.minimumChartSize.Width, width - leftAxisWidth - rightAxisWidth - this.chartMargin.Left - this.chartMargin.Right), this.TickLabelFont);
            if (this.equalScale && !this.ShowRightYAxis)
            {
                // The opposite equal-scale case: if X is denser, the X axis is expanded by the
                // same formula, and no renderer is rebuilt afterwards.
                float xScale = axisX.Range/((float) area.Width);
                float yScale = axisLeft.Range/((float) area.Height);
                if (xScale < yScale)
                {
                    axisX.ApplyExpansion(axisX.Range*yScale/xScale);
                }
            }
            // Matrix(RectangleF, PointF[]) sends the corner at both minimums to bottom-left, the
            // X-maximum corner to bottom-right and the Y-maximum corner to top-left, which flips Y
            // so larger values go up. For example, X 0–10 and Y 0–100 on a 200 × 100 plot at left
            // 50, top 20 map data (5, 50) to pixel (150, 70).
            RectangleF bounds = new RectangleF(axisX.LayoutMinimumValue, axisLeft.LayoutMinimumValue, axisX.LayoutRange, axisLeft.LayoutRange);
            PointF[] destination = new PointF[3];
            destination[0] = new PointF((float) area.Left, (float) area.Bottom);
            destination[1] = new PointF((float) area.Right, (float) area.Bottom);
            destination[2] = new PointF((float) area.Left, (float) area.Top);
            transformLeft = new MatrixTransformer(new Matrix(bounds, destination));
            if (this.ShowRightYAxis)
            {
                // The right transform shares the X mapping and the destination points, and differs
                // only in its Y range, so both axes overlay the same plot.
                bounds = new RectangleF(axisX.LayoutMinimumValue, axisRight.LayoutMinimumValue, axisX.LayoutRange, axisRight.LayoutRange);
                transformRight = new MatrixTransformer(new Matrix(bounds, destination));
            }
        }

        /// <summary>
        /// Disposes the designer's component container when disposing, then lets the base class
        /// release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup: font-based autoscaling, the control's Name and its default size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "Chart2D";
            this.Size = new Size(385, 0xf3);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The designer and PropertyGrid find Reset and ShouldSerialize pairs by name.
        /// ShouldSerialize decides whether a property is written to generated code, and Reset backs
        /// the Reset command.
        /// </summary>
        private void ResetTitleColor()
        {
            this.TitleColor = Color.Empty;
        }

        private bool ShouldSerializeTitleColor()
        {
            return !this.titleColor.IsEmpty;
        }

        private void ResetGridColor()
        {
            this.GridColor = Color.FromArgb(30, 0, 0, 0);
        }

        /// <summary>
        /// Compares against the constructor's default of black at alpha 30, the same value
        /// ResetGridColor restores.
        /// </summary>
        private bool ShouldSerializeGridColor()
        {
            return !this.GridColor.Equals(Color.FromArgb(30, 0, 0, 0));
        }

        private void ResetAxisCaptionFont()
        {
            this.AxisCaptionFont = null;
        }

        private bool ShouldSerializeAxisCaptionFont()
        {
            return (this.axisCaptionFont != null);
        }

        /// <summary>
        /// Restores the same margin the constructor sets, which ShouldSerializeChartMargin treats
        /// as the default.
        /// </summary>
        private void ResetChartMargin()
        {
            this.ChartMargin = new Padding(5, 10, 5, 5);
        }

        private bool ShouldSerializeChartMargin()
        {
            return !this.chartMargin.Equals(new Padding(5, 10, 5, 5));
        }

        private void ResetTitleFont()
        {
            this.TitleFont = null;
        }

        private bool ShouldSerializeTitleFont()
        {
            return (this.titleFont != null);
        }

        private void ResetTickLabelFont()
        {
            this.tickLabelFont = null;
        }

        private bool ShouldSerializeTickLabelFont()
        {
            return (this.tickLabelFont != null);
        }

        /// <summary>
        /// Whether an axis is serialized depends on Axis.HasCustomSettings; the left and right axes
        /// below follow the same pattern.
        /// </summary>
        private bool ShouldSerializeXAxis()
        {
            return this.xAxis.HasCustomSettings();
        }

        private void ResetXAxis()
        {
            this.xAxis = new Axis();
        }

        private bool ShouldSerializeLeftYAxis()
        {
            return this.leftYAxis.HasCustomSettings();
        }

        private void ResetLeftYAxis()
        {
            this.leftYAxis = new Axis();
        }

        private bool ShouldSerializeRightYAxis()
        {
            return this.rightYAxis.HasCustomSettings();
        }

        private void ResetRightYAxis()
        {
            this.rightYAxis = new Axis();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Each mouse event type is reported with its own ChartMouseButtonState value. Handlers tell
            // click, double click, move, down, up and wheel apart by that value.
            this.RaiseMouseAction(ChartMouseButtonState.Click, e);
            // The base call comes after RaiseMouseAction, so MouseAction handlers see each event
            // before the control's ordinary mouse event subscribers.
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            this.RaiseMouseAction(ChartMouseButtonState.DoubleClick, e);
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.RaiseMouseAction(ChartMouseButtonState.Move, e);
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.RaiseMouseAction(ChartMouseButtonState.Down, e);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.RaiseMouseAction(ChartMouseButtonState.Up, e);
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            this.RaiseMouseAction(ChartMouseButtonState.Wheel, e);
            base.OnMouseWheel(e);
        }
    }
}
