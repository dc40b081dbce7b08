/*
 * Draws receiver glyphs and a scale bar as chart visuals, and picks rounded grid steps from the
 * zoom. ReceiverGroup creates three child visuals: markers, a flag and a number label. Each child
 * subscribes to theme, selection or highlight holders, rebuilds its own shape lists and reports
 * changes through OnContentChanged or OnAppearanceChanged. The group itself only sets its own
 * frame offset from the body and the positionable. AutoScaler turns the motion input's scales into
 * cell sizes using the candidates and factor from ISampleSource, which NiceScaleSteps implements.
 * ScaleBarLayer and its ScaleBarTicks child then size a box, a double-headed line and a text label
 * from the cell height.
 */
using System.Linq;

namespace Licensing
{
    /// <summary>
    /// Shows a receiver either as a cross while the node is not ready or as a filled octagon once
    /// it is ready. Colors come from the theme, and the highlight state is Selected when the shared
    /// selection value equals the node's Tag.
    /// </summary>
    internal class ReceiverMarkers : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        // Felder
        private readonly int layer;
        private readonly s4dti.ThemeManager themeManager;
        /// <summary>
        /// Collections that are never filled: Lines or Areas return them for whichever shape kind
        /// the current readiness hides.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IDrawable> emptyLines;
        private readonly System.Collections.Generic.List<s4dtg.IAreaShape> emptyAreas;
        private readonly IValueHolder3 selection;
        private readonly IExecutableNode node;
        /// <summary>
        /// UpdateShapes clears and refills these same list instances, and the getters hand out the
        /// instances themselves rather than copies.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IDrawable> crossLines;
        private readonly System.Collections.Generic.List<s4dtg.IAreaShape> circleAreas;
        private s4dr.HighlightState state;
        private s4dti.IPaint circleColor;
        private s4dti.IPaint crossColor;
        // Konstruktoren
        internal ReceiverMarkers(IExecutableNode node, IValueHolder3 selection, s4dti.ThemeManager themeManager, IIntMap layers)
        {
            this.emptyLines = new System.Collections.Generic.List<s4dtg.IDrawable>();
            this.emptyAreas = new System.Collections.Generic.List<s4dtg.IAreaShape>();
            this.crossLines = new System.Collections.Generic.List<s4dtg.IDrawable>();
            this.circleAreas = new System.Collections.Generic.List<s4dtg.IAreaShape>();
            this.layer = layers.Dimension4000;
            this.node = node;
            // Completed only raises OnContentChanged and rebuilds no shapes, because Lines and
            // Areas choose between the prebuilt lists by node.IsReady each time they are read.
            this.node.Completed += new System.Action(this.OnContentChanged);
            this.selection = selection;
            this.selection.ValueChanged += new System.Action<object>(this.OnSelectionChanged);
            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            // Order matters: UpdateShapes bakes circleColor and crossColor into the new shapes, so
            // UpdateColors must run first or the shapes would receive null paints.
            this.UpdateState();
            this.UpdateColors();
            this.UpdateShapes();
        }

        // Eigenschaften
        public override int Depth => this.layer;
        public override s4dr.HighlightState Highlight => this.state;

        public override System.Collections.Generic.ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                // Not ready shows the cross lines and no areas; ready shows the circle area and no
                // lines, so the two kinds never appear together.
                if (false == this.node.IsReady)
                {
                    return this.crossLines;
                }
                else
                {
                    return this.emptyLines;
                }
            }
        }

        public override System.Collections.Generic.ICollection<s4dtg.IAreaShape> Areas
        {
            get
            {
                if (false == this.node.IsReady)
                {
                    return this.emptyAreas;
                }
                else
                {
                    return this.circleAreas;
                }
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;

        // Methoden
        public void Dispose()
        {
            // Removing a new delegate works because delegates to the same method on the same
            // instance compare equal, so each handler added in the constructor is detached here.
            this.node.Completed -= new System.Action(this.OnContentChanged);
            this.selection.ValueChanged -= new System.Action<object>(this.OnSelectionChanged);
            this.themeManager.ThemeChanged -= new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
        }

        /// <summary>
        /// Selection only affects the Highlight state, not colors or geometry, so no shapes are
        /// rebuilt.
        /// </summary>
        private void OnSelectionChanged(object value)
        {
            this.UpdateState();
        }

        private void OnThemeChanged()
        {
            this.UpdateColors();
            this.UpdateShapes();
        }

        /// <summary>
        /// The changed ids are not inspected; any color id change reloads both colors and rebuilds
        /// the shapes.
        /// </summary>
        private void OnColorsChanged(System.Collections.Generic.List<long> ids)
        {
            this.UpdateColors();
            this.UpdateShapes();
        }

        private void UpdateState()
        {
            // Unlike the flag, this always calls OnAppearanceChanged, even when the state is unchanged.
            this.state = this.selection.Value == this.node.Tag ? s4dr.HighlightState.Selected : s4dr.HighlightState.None;
            this.OnAppearanceChanged();
        }

        private void UpdateColors()
        {
            this.circleColor = this.themeManager.GetColor("Receiver_CircleColor");
            this.crossColor = this.themeManager.GetColor("Receiver_CrossColor");
        }

        private void UpdateShapes()
        {
            // The eight points lie at 45-degree steps around (0,0) with radius 0.0007, e.g.
            // (0.0007, 0), then about (0.000495, 0.000495), forming a regular octagon passed to
            // ArcShape.
            var radius = 0.0007;
            var circle = new s4ge.PathGeometry(new System.Collections.Generic.List<s4co.Point2D>()
            {
                new s4co.Point2D(radius * System.Math.Cos(0d), radius * System.Math.Sin(0d)),
                new s4co.Point2D(radius * System.Math.Cos(0.25 * System.Math.PI), radius * System.Math.Sin(0.25 * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(0.5 * System.Math.PI), radius * System.Math.Sin(0.5 * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(0.75 * System.Math.PI), radius * System.Math.Sin(0.75 * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(1d * System.Math.PI), radius * System.Math.Sin(1d * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(1.25 * System.Math.PI), radius * System.Math.Sin(1.25 * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(1.5 * System.Math.PI), radius * System.Math.Sin(1.5 * System.Math.PI)),
                new s4co.Point2D(radius * System.Math.Cos(1.75 * System.Math.PI), radius * System.Math.Sin(1.75 * System.Math.PI)),
            });
            // Clearing before adding leaves exactly one circle area after each rebuild, and later
            // exactly two cross lines.
            this.circleAreas.Clear();
            this.circleAreas.Add(new s4dtd.ArcShape(this.circleColor, circle));
            // halfSize 0.00075 gives two diagonals, (-0.00075, 0.00075) to (0.00075, -0.00075) and
            // (0.00075, 0.00075) to (-0.00075, -0.00075), crossing at the origin.
            var halfSize = 0.00075;
            var topLeft = new s4co.Point2D(-1d * halfSize, 1d * halfSize);
            var bottomRight = new s4co.Point2D(1d * halfSize, -1d * halfSize);
            var topRight = new s4co.Point2D(1d * halfSize, 1d * halfSize);
            var bottomLeft = new s4co.Point2D(-1d * halfSize, -1d * halfSize);
            this.crossLines.Clear();
            this.crossLines.Add(new s4dtd.LineShape(new System.Collections.Generic.List<s4co.Point2D>() { topLeft, bottomRight }, this.crossColor));
            this.crossLines.Add(new s4dtd.LineShape(new System.Collections.Generic.List<s4co.Point2D>() { topRight, bottomLeft }, this.crossColor));
            this.OnContentChanged();
        }
    }

    /// <summary>
    /// Groups the markers, flag and number label of one node and keeps their shared offset in step
    /// with the body and the positionable; it creates the three children and disposes them with
    /// itself.
    /// </summary>
    internal class ReceiverGroup : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        // Felder
        private readonly IPositionable position;
        private readonly s4ge.PositionOrientation2 body;
        private readonly IIntMap layers;
        private readonly System.Collections.Generic.List<s4dtg.IChartElement> children = new System.Collections.Generic.List<s4dtg.IChartElement>();
        private readonly ReceiverMarkers markers;
        private readonly ReceiverFlagLayer flag;
        private readonly ReceiverNumberLabel numberLabel;
        // Konstruktoren
        internal ReceiverGroup(IValueHolder3 selection, IValueHolder3 highlight, IExecutableNode node, IPositionable position, s4dti.ThemeManager themeManager, IIntMap layers)
        {
            // The body is captured once, so Dispose unsubscribes from this same instance; both
            // Changed and Moved lead to UpdatePosition.
            this.body = node.Body;
            this.body.Changed += new System.Action(this.UpdatePosition);
            this.position = position;
            this.position.Moved += new System.Action(this.UpdatePosition);
            this.layers = layers;
            this.markers = new ReceiverMarkers(node, selection, themeManager, this.layers);
            this.flag = new ReceiverFlagLayer(node, selection, highlight, themeManager, this.layers);
            this.numberLabel = new ReceiverNumberLabel(node, themeManager, this.layers);
            // Children are put into the list first and then announced in a single OnChildrenAdded
            // call with the same list.
            this.children.AddRange(new System.Collections.Generic.List<s4dtg.IChartElement>() { this.markers,
                this.flag,
                this.numberLabel});
            this.OnChildrenAdded(this.children);
            // Sets the initial offset so the group is placed before the first Changed or Moved
            // event arrives.
            this.UpdatePosition();
        }

        // Eigenschaften
        public override int Depth => this.layers.Dimension4000;
        public override System.Collections.Generic.ICollection<s4dtg.IChartElement> Children => this.children;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;

        // Methoden
        public void Dispose()
        {
            this.body.Changed -= new System.Action(this.UpdatePosition);
            this.position.Moved -= new System.Action(this.UpdatePosition);
            // Each child holds its own subscriptions to selection, highlight or theme events, so
            // disposing them here detaches those handlers too.
            this.markers.Dispose();
            this.flag.Dispose();
            this.numberLabel.Dispose();
        }

        private void UpdatePosition()
        {
            // The positionable's location is projected onto a plane, using the body's inverse
            // applied to the origin, and the 2D result becomes this visual's frame offset. The
            // children's shapes are all built around (0,0).
            var location = this.position.Location.ProjectToPlane(this.body.Inverse(s4co.Point3D.Zero()));
            this.Layout.Frame.Offset = location;
        }
    }

    /// <summary>
    /// Draws one flag arrow per node. Its fill comes from a nine-color palette chosen by node
    /// priority, its alpha rises with highlight and selection, and its outline width doubles while
    /// highlighted.
    /// </summary>
    internal class ReceiverFlagLayer : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        // Felder
        private readonly int layer;
        private readonly s4dti.ThemeManager themeManager;
        private readonly System.Collections.Generic.List<s4dtg.Arrow> shapes = new System.Collections.Generic.List<s4dtg.Arrow>();
        private readonly IValueHolder3 selection;
        private readonly IValueHolder3 highlight;
        private readonly IExecutableNode node;
        private s4dr.HighlightState state;
        /// <summary>
        /// Stays false until the first highlight event; the constructor does not compare
        /// highlight.Value with the node's Tag.
        /// </summary>
        private bool highlighted;
        private s4dti.IPaint outlineColor;
        private System.Collections.Generic.List<s4dti.IPaint> backgroundColors;
        /// <summary>
        /// The current arrow: OnHighlightChanged changes its Width and Fill in place, while
        /// UpdateShapes replaces it with a new arrow of width 1.
        /// </summary>
        private s4dtd.ArrowShape flag;
        // Konstruktoren
        internal ReceiverFlagLayer(IExecutableNode node, IValueHolder3 selection, IValueHolder3 highlight, s4dti.ThemeManager themeManager, IIntMap layers)
        {
            this.layer = layers.Dimension4000;
            this.node = node;
            this.selection = selection;
            this.selection.ValueChanged += new System.Action<object>(this.OnSelectionChanged);
            this.highlight = highlight;
            this.highlight.ValueChanged += new System.Action<object>(this.OnHighlightChanged);
            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            this.UpdateState();
            this.UpdateColors();
            // UpdateState and UpdateColors must precede UpdateShapes, because GetFillColor reads
            // state and indexes backgroundColors, which is null until UpdateColors runs.
            this.UpdateShapes();
        }

        // Eigenschaften
        public override s4dr.HighlightState Highlight => this.state;
        public override int Depth => this.layer;
        public override System.Collections.Generic.ICollection<s4dtg.Arrow> Arrows => this.shapes;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;

        // Methoden
        public void Dispose()
        {
            this.selection.ValueChanged -= new System.Action<object>(this.OnSelectionChanged);
            this.highlight.ValueChanged -= new System.Action<object>(this.OnHighlightChanged);
            this.themeManager.ThemeChanged -= new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
        }

        private void OnThemeChanged()
        {
            this.UpdateColors();
            this.UpdateShapes();
        }

        private void OnColorsChanged(System.Collections.Generic.List<long> ids)
        {
            this.UpdateColors();
            this.UpdateShapes();
        }

        private void UpdateState()
        {
            // The early return avoids a needless OnAppearanceChanged when another node's selection
            // changes.
            var newState = this.selection.Value == this.node.Tag ? s4dr.HighlightState.Selected : s4dr.HighlightState.None;
            if (newState == this.state)
            {
                return;
            }
            this.state = newState;
            this.OnAppearanceChanged();
        }

        private void UpdateColors()
        {
            this.outlineColor = this.themeManager.GetColor("Receiver_FlagOutlineColor");
            // Nine entries; GetFillColor cycles through them by priority, so the length of this
            // list sets the cycle length.
            this.backgroundColors = new System.Collections.Generic.List<s4dti.IPaint>()
            {
                this.themeManager.GetColor("Receiver_BackgroundColor_1"),
                this.themeManager.GetColor("Receiver_BackgroundColor_2"),
                this.themeManager.GetColor("Receiver_BackgroundColor_3"),
                this.themeManager.GetColor("Receiver_BackgroundColor_4"),
                this.themeManager.GetColor("Receiver_BackgroundColor_5"),
                this.themeManager.GetColor("Receiver_BackgroundColor_6"),
                this.themeManager.GetColor("Receiver_BackgroundColor_7"),
                this.themeManager.GetColor("Receiver_BackgroundColor_8"),
                this.themeManager.GetColor("Receiver_BackgroundColor_9"),
            };
        }

        private void OnSelectionChanged(object value)
        {
            // State is updated first because UpdateShapes takes its fill from GetFillColor, which
            // reads the state just set.
            this.UpdateState();
            this.UpdateShapes();
        }

        private void OnHighlightChanged(object value)
        {
            var isHighlighted = this.highlight.Value == this.node.Tag;
            // Returns early when this node's highlight did not change, so a highlight moving
            // between two other nodes causes no redraw here.
            if (isHighlighted == this.highlighted)
            {
                return;
            }
            this.highlighted = isHighlighted;
            // Width 2 while highlighted and 1 otherwise. The existing arrow is changed in place
            // rather than rebuilt, then reported through OnContentChanged.
            this.flag.Width = this.highlighted ? 2d : 1d;
            this.flag.Fill = this.GetFillColor();
            this.OnContentChanged();
        }

        private s4dti.IPaint GetFillColor()
        {
            // Priority is treated as 1-based: with nine colors, priority 1 takes index 0, 9 takes
            // index 8 and 10 wraps back to 0. A priority below 1 gives a negative remainder, so
            // priorities must be at least 1.
            var baseColor = this.backgroundColors[(this.node.Priority - 1) % this.backgroundColors.Count];
            int alpha;
            // Alpha by the two flags: neither 120, highlighted only 160, selected only 215, both
            // 255, so selection weighs more than highlight.
            if (!this.highlighted && this.state != s4dr.HighlightState.Selected)
            {
                alpha = 120;
            }
            else if (this.highlighted && this.state != s4dr.HighlightState.Selected)
            {
                alpha = 160;
            }
            else if (!this.highlighted && this.state == s4dr.HighlightState.Selected)
            {
                alpha = 215;
            }
            else
            {
                alpha = 255;
            }
            // Only the alpha is replaced; FromArgb keeps the base color's red, green and blue
            // channels.
            return new s4dti.SolidColorPaint(System.Drawing.Color.FromArgb(alpha, baseColor.Color));
        }

        private void UpdateShapes()
        {
            this.shapes.Clear();
            // A new arrow from ReceiverShapes.CreateShape with line width 1, the current fill and
            // the outline color; the list was cleared first, so it holds a single arrow.
            this.flag = new s4dtd.ArrowShape(ReceiverShapes.CreateShape(), this.GetFillColor(), this.outlineColor, 1d, s4dtg.FillMode.sold, s4dtg.LineEnd.None);
            this.shapes.Add(this.flag);
            this.OnContentChanged();
        }
    }

    /// <summary>
    /// Shows the node's priority as text at a fixed point above the local origin, colored from the
    /// theme.
    /// </summary>
    internal class ReceiverNumberLabel : s4dtd.VisualBase, IBackground, s4dtg.IChartElement, System.IDisposable
    {
        // Felder
        private readonly s4dti.ThemeManager themeManager;
        private readonly int layer;
        private readonly IExecutableNode node;
        private s4dti.IPaint numberColor;
        private readonly System.Collections.Generic.List<s4dtg.ILabel> labels = new System.Collections.Generic.List<s4dtg.ILabel>();
        // Konstruktoren
        internal ReceiverNumberLabel(IExecutableNode node, s4dti.ThemeManager themeManager, IIntMap layers)
        {
            this.layer = layers.Dimension4000;
            this.node = node;
            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            this.UpdateColors();
            this.UpdateLabel();
        }

        // Eigenschaften
        public override int Depth => this.layer + 1;
        public override System.Collections.Generic.ICollection<s4dtg.ILabel> Labels => this.labels;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;

        // Methoden
        public void Dispose()
        {
            this.themeManager.ThemeChanged -= new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged -= new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
        }

        private void OnThemeChanged()
        {
            this.UpdateColors();
            this.UpdateLabel();
        }

        private void OnColorsChanged(System.Collections.Generic.List<long> ids)
        {
            this.UpdateColors();
            this.UpdateLabel();
        }

        private void UpdateColors()
        {
            this.numberColor = this.themeManager.GetColor("Receiver_NumberColor");
        }

        private void UpdateLabel()
        {
            // node.Priority is read only when the label is rebuilt, which happens at construction
            // and on theme or color changes. The text sits 0.00381 above the origin with size
            // 0.00275.
            var label = new s4dtd.TextLabel(this.node.Priority.ToString(), new s4co.Point2D(0d, 0.0038099999999999996d), this.numberColor, 0.00275, s4dtg.LabelPosition.clctr, false, s4dtg.Justification.SansSerif, false, false, 0);
            // Clearing before adding keeps exactly one label in the list.
            this.labels.Clear();
            this.labels.Add(label);
            this.OnContentChanged();
        }
    }

    /// <summary>
    /// Draws the horizontal line and two arrowheads of the scale bar, whose length is barWidth
    /// divided by the current x scale.
    /// </summary>
    internal class ScaleBarTicks : s4dtd.VisualBase
    {
        // Felder
        private readonly IMotionInput motionInput;
        private readonly s4dti.ThemeManager themeManager;
        /// <summary>
        /// Sized for one line and two arrowheads. CreateShapes fills these slots and every later
        /// update replaces them by index.
        /// </summary>
        private readonly System.Collections.Generic.List<s4dtg.IDrawable> lines = new System.Collections.Generic.List<s4dtg.IDrawable>(1);
        private readonly System.Collections.Generic.List<s4dtg.IAreaShape> arrowHeads = new System.Collections.Generic.List<s4dtg.IAreaShape>(2);
        private readonly int layer;

        private s4dti.IPaint color;
        private double barWidth;
        // Konstruktoren
        internal ScaleBarTicks(double barWidth, IMotionInput motionInput, s4dti.ThemeManager themeManager, int layer)
        {
            this.motionInput = motionInput;
            this.barWidth = barWidth;
            // ScaleXChanged leads straight to UpdateShapes, because the drawn width is barWidth /
            // ScaleX.
            this.motionInput.ScaleXChanged += new System.Action(this.UpdateShapes);
            this.themeManager = themeManager;
            this.layer = layer;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            this.UpdateColor();
            this.CreateShapes();
            // UpdateColor must run before CreateShapes and UpdateShapes, since each shape captures
            // this.color when it is built.
            this.UpdateShapes();
        }

        // Eigenschaften
        public override int Depth => this.layer;
        public override System.Collections.Generic.ICollection<s4dtg.IDrawable> Lines => this.lines;
        public override System.Collections.Generic.ICollection<s4dtg.IAreaShape> Areas => this.arrowHeads;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Physical;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;

        // Methoden
        private void UpdateColor()
        {
            this.color = this.themeManager.GetColor("Charts_LegendTextColor");
        }

        private void OnThemeChanged()
        {
            this.UpdateColor();
            this.UpdateShapes();
        }

        private void OnColorsChanged(System.Collections.Generic.List<long> ids)
        {
            this.UpdateColor();
            this.UpdateShapes();
        }
        // Methoden
        private void CreateShapes()
        {
            // Null placeholders create indexes 0 and 1, because SetLine and SetArrowHead assign
            // through the list indexer, which throws if the slot does not exist yet.
            this.lines.Add(null);
            this.arrowHeads.Add(null);
            this.arrowHeads.Add(null);
            // The placeholders are replaced at once by shapes built from default points, so no
            // null entry is left in the lists.
            this.SetLine(default(s4co.Point2D), default(s4co.Point2D));
            this.SetArrowHead(0, new s4co.Point2D[3] { default(s4co.Point2D), default(s4co.Point2D), default(s4co.Point2D) });
            this.SetArrowHead(1, new s4co.Point2D[3] { default(s4co.Point2D), default(s4co.Point2D), default(s4co.Point2D) });
        }

        /// <summary>
        /// Three points give a triangle path. Each call puts a new ArcShape into the slot, picking
        /// up the current color.
        /// </summary>
        private void SetArrowHead(int index, params s4co.Point2D[] points)
        {
            this.arrowHeads[index] = new s4dtd.ArcShape(this.color, new s4ge.PathGeometry(points));
        }

        private void SetLine(s4co.Point2D start, s4co.Point2D end)
        {
            // Line width 0.0002 is in data units, matching LineWidthUnit.
            this.lines[0] = new s4dtd.LineShape(new System.Collections.Generic.List<s4co.Point2D>() { start, end }, this.color, 0.0002, s4dtg.FillMode.sold, s4dtg.LineEnd.None);
        }
        // Methoden
        private void UpdateShapes()
        {
            // Example: barWidth 10 and ScaleX 2000 give width 0.005 and origin (-0.0025, -0.0025).
            // The line then runs at y 0.0025 from x -0.0023 to 0.0023, ending 0.0002 short of the
            // arrow tips at plus and minus 0.0025.
            var width = this.barWidth / this.motionInput.ScaleX;
            var origin = new s4co.Point2D(-0.5 * width, -0.0025);
            this.SetLine(origin + new s4co.Point2D(0.0002, 0.005), origin + new s4co.Point2D(width - 0.0002, 0.005));
            // Left head: the tip is at origin + (0, 0.005) and the base is 0.001 to the right,
            // spanning 0.001 above and below the line. The right head mirrors it with its tip at
            // origin + (width, 0.005).
            this.SetArrowHead(0, origin + new s4co.Point2D(0.001, 0.004), origin + new s4co.Point2D(0d, 0.005), origin + new s4co.Point2D(0.001, 0.006));
            this.SetArrowHead(1, origin + new s4co.Point2D(width - 0.001, 0.004), origin + new s4co.Point2D(width, 0.005), origin + new s4co.Point2D(width - 0.001, 0.006));
            this.OnContentChanged();
        }

        /// <summary>
        /// ScaleBarLayer calls this when the cell height changes; the shapes are rebuilt at once
        /// with the new width.
        /// </summary>
        internal void SetBarWidth(double barWidth)
        {
            this.barWidth = barWidth;
            this.UpdateShapes();
        }
    }

    /// <summary>
    /// Scale bar placed from the bounds' minimum corner: a background box and a length label, with
    /// a ScaleBarTicks child for the arrow line. The bar width is the cell height divided by the x
    /// scale.
    /// </summary>
    internal class ScaleBarLayer : s4dtd.VisualBase
    {
        // Felder
        private readonly IBoundsProvider boundsProvider;
        private readonly IMotionInput motionInput;
        private readonly System.Collections.Generic.List<s4dtg.IAreaShape> boxes = new System.Collections.Generic.List<s4dtg.IAreaShape>();
        private readonly System.Collections.Generic.List<s4dtg.IChartElement> children = new System.Collections.Generic.List<s4dtg.IChartElement>();
        private s4dtd.TextLabel label;
        private readonly System.Collections.Generic.List<s4dtg.ILabel> labels = new System.Collections.Generic.List<s4dtg.ILabel>();
        private readonly IPositionPair cellSize;
        private readonly s4dti.ThemeManager themeManager;
        private readonly IDeviceSource deviceSource;
        private readonly IIntMap layers;
        private s4dti.IPaint textColor;
        private s4dti.IPaint boxColor;
        /// <summary>
        /// Cached copy of cellSize.CellHeight, used both as the grid spacing for positioning and as
        /// the bar length before scaling.
        /// </summary>
        private double step;
        private ScaleBarTicks ticks;
        // Konstruktoren
        public ScaleBarLayer(IPositionPair cellSize, IBoundsProvider boundsProvider, IMotionInput motionInput, s4dti.ThemeManager themeManager, IDeviceSource deviceSource, IIntMap layers)
        {
            this.cellSize = cellSize;
            // step is set before any event is subscribed, since UpdateLayout takes remainders with
            // it and divides by the scale using it.
            this.step = this.cellSize.CellHeight;
            cellSize.HeightChanged += new System.Action(this.OnCellHeightChanged);
            this.boundsProvider = boundsProvider;
            this.boundsProvider.Bounds.Changed += new System.Action(this.UpdateLayout);
            this.motionInput = motionInput;
            this.motionInput.ScaleXChanged += new System.Action(this.UpdateLayout);
            this.themeManager = themeManager;
            this.themeManager.ThemeChanged += new System.Action(this.OnThemeChanged);
            this.themeManager.ThemeIdsChanged += new System.Action<System.Collections.Generic.List<long>>(this.OnColorsChanged);
            this.deviceSource = deviceSource;
            this.layers = layers;
            this.deviceSource.Host.Changed += new System.Action(this.UpdateLabel);
            this.UpdateColors();
            // Colors come first because the label and ticks capture them at creation.
            // CreateChildren must come before UpdateLabel, which writes to this.label.
            this.CreateChildren();
            this.UpdateLayout();
            this.UpdateLabel();
        }

        // Eigenschaften
        public override int Depth => this.layers.Dimension4500A;
        public override System.Collections.Generic.ICollection<s4dtg.IChartElement> Children => this.children;
        public override System.Collections.Generic.ICollection<s4dtg.IAreaShape> Areas => this.boxes;
        public override System.Collections.Generic.ICollection<s4dtg.ILabel> Labels => this.labels;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Physical;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;
        public override bool IsVisible => true;

        // Methoden
        private void OnCellHeightChanged()
        {
            // The new height goes to step and to the ticks before the label and layout are
            // refreshed, so box, ticks and text all use the same value.
            this.step = this.cellSize.CellHeight;
            this.ticks.SetBarWidth(this.step);
            this.UpdateLabel();
            this.UpdateLayout();
        }

        private void OnThemeChanged()
        {
            // UpdateLayout rebuilds the box so it takes the new boxColor; ScaleBarTicks subscribes
            // to theme events on its own.
            this.UpdateColors();
            this.UpdateLayout();
        }

        private void OnColorsChanged(System.Collections.Generic.List<long> ids)
        {
            this.UpdateColors();
            this.UpdateLayout();
        }

        private void UpdateColors()
        {
            this.textColor = this.themeManager.GetColor("Charts_LegendTextColor");
            this.boxColor = this.themeManager.GetColor("Charts_LegendBoxColor");
        }

        private void CreateChildren()
        {
            // The label is created once here with an empty text; later only its Text is changed by
            // UpdateLabel.
            this.label = new s4dtd.TextLabel("", new s4co.Point2D(0d, 0.005), this.textColor, 0.002, s4dtg.LabelPosition.clctr, false, s4dtg.Justification.SansSerif, false, false, 0);
            this.labels.Add(this.label);
            // The ticks are one layer deeper than this layer and start from the current cell
            // height; later heights arrive through SetBarWidth.
            this.ticks = new ScaleBarTicks(this.cellSize.CellHeight, this.motionInput, this.themeManager, this.Depth + 1);
            this.children.Add(this.ticks);
            this.OnChildrenAdded(new System.Collections.Generic.List<s4dtg.IChartElement>() { this.ticks });
        }

        private void UpdateLayout()
        {
            this.UpdatePosition();
            this.UpdateBox();
        }

        private void UpdatePosition()
        {
            var x = this.boundsProvider.Bounds.Min.X;
            var y = this.boundsProvider.Bounds.Min.Y;
            // Snaps to the step grid; with step 10, x = 23 gives 23 - 3 + 15 = 35. With x = -23,
            // C# % keeps the sign of x, so -23 + 3 = -20 and -20 + 5 = -15. Both results are the
            // centre of the cell after the one holding x, while x = 0 gives 10.
            var position = new s4co.Point2D(x - x % this.step + this.step * (1d + 0.5 * System.Math.Sign(x)), y);
            this.Layout.Frame.Offset = position;
        }

        private void UpdateBox()
        {
            this.boxes.Clear();
            var corners = new System.Collections.Generic.List<s4co.Point2D>();
            // The box covers 96 percent of the bar width and spans y 0.001 to 0.01. For example,
            // step 10 and ScaleX 2000 give width 0.005, so x runs from -0.0024 to 0.0024.
            var width = this.step / this.motionInput.ScaleX;
            corners.Add(new s4co.Point2D(-0.48 * width, 0.001));
            corners.Add(new s4co.Point2D(0.48 * width, 0.001));
            corners.Add(new s4co.Point2D(0.48 * width, 0.01));
            corners.Add(new s4co.Point2D(-0.48 * width, 0.01));
            var box = new s4dtd.ArcShape(this.boxColor, new s4ge.PathGeometry(corners));
            this.boxes.Add(box);
            this.OnContentChanged();
        }

        private void UpdateLabel()
        {
            // The SI cell height is converted to the host's length unit and followed by a space
            // and the unit symbol. For example, if FromSi turns 0.05 into 50, the text is 50 plus
            // the symbol.
            var text = this.deviceSource.Host.FromSi("Length", this.cellSize.CellHeight).ToString() + " " + this.deviceSource.Host.GetSymbol("Length");
            this.label.Text = text;
            this.OnContentChanged();
        }
    }

    /// <summary>
    /// Supplies the step candidates 1, 2, 5 and 10, the width fraction 0.005, and a factor that
    /// turns host length units back into SI. It raises StepChanged whenever that factor changes.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class NiceScaleSteps : ISampleSource
    {
        // Felder
        private IDeviceSource deviceSource;
        private double scaleFactor = 1d;
        private System.Collections.Generic.List<double> stepCandidates = new System.Collections.Generic.List<double>() { 1d, 2d, 5d, 10d };
        private double widthFraction = 0.005;
        // Konstruktoren
        public NiceScaleSteps(IDeviceSource deviceSource)
        {
            this.deviceSource = deviceSource;
            this.deviceSource.Host.Changed += new System.Action(this.UpdateScaleFactor);
            this.UpdateScaleFactor();
        }

        // Eigenschaften
        public double ScaleFactor => this.scaleFactor;
        public System.Collections.Generic.IEnumerable<double> StepCandidates => this.stepCandidates;
        public double WidthFraction => this.widthFraction;

        // Ereignisse
        public event System.Action StepChanged;
        // Methoden
        private void UpdateScaleFactor()
        {
            // FromSi of 1 gives host units per SI unit, so its inverse is SI per host unit; 1000
            // gives 0.001. Equal values return early, so StepChanged fires only on a real change.
            var factor = 1d / this.deviceSource.Host.FromSi("Length", 1d);
            if (factor == this.scaleFactor)
            {
                return;
            }
            this.scaleFactor = factor;
            this.OnStepChanged();
        }

        private void OnStepChanged()
        {
            // Copying the delegate to a local before the null check means handlers removed between
            // the check and the call cannot cause a null invocation.
            var handler = this.StepChanged;
            handler?.Invoke();
        }
    }

    /// <summary>
    /// Sets the cell height from ScaleX and the cell width from ScaleY via ComputeStep, but only
    /// while enabled. It starts disabled, so the UpdateAll in the constructor changes nothing.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class AutoScaler : IStepControl
    {
        // Felder
        private readonly ISampleSource stepSource;
        private readonly IMotionInput motionInput;
        private readonly IPositionPair cellSize;
        private bool enabled;
        // Konstruktoren
        public AutoScaler(ISampleSource stepSource, IMotionInput motionInput, IPositionPair cellSize)
        {
            this.stepSource = stepSource;
            this.stepSource.StepChanged += new System.Action(this.OnStepChanged);
            this.motionInput = motionInput;
            // ScaleXChanged refreshes only the height and ScaleYChanged only the width; a step
            // source change refreshes both.
            this.motionInput.ScaleXChanged += new System.Action(this.UpdateHeight);
            this.motionInput.ScaleYChanged += new System.Action(this.UpdateWidth);
            this.cellSize = cellSize;
            this.UpdateAll();
        }

        // Methoden
        public void Enable()
        {
            // Enabling recomputes both sizes at once; calling Enable again while already enabled
            // does nothing.
            if (false == this.enabled)
            {
                this.enabled = true;
                this.UpdateAll();
            }
        }

        public void Disable()
        {
            // Disabling leaves the last cell sizes in place; later scale and step events then
            // return early.
            this.enabled = false;
        }

        private void OnStepChanged()
        {
            this.UpdateAll();
        }

        private void UpdateAll()
        {
            this.UpdateHeight();
            this.UpdateWidth();
        }

        private void UpdateHeight()
        {
            if (false == this.enabled)
            {
                return;
            }
            var step = this.ComputeStep(this.motionInput.ScaleX);
            this.cellSize.CellHeight = step;
        }

        private void UpdateWidth()
        {
            if (false == this.enabled)
            {
                return;
            }
            var step = this.ComputeStep(this.motionInput.ScaleY);
            this.cellSize.CellWidth = step;
        }

        private double ComputeStep(double scale)
        {
            // target is the smallest allowed step in SI units. Dividing it by ScaleFactor moves it
            // into host units, so the candidates are rounded in the units the user sees.
            var target = scale * this.stepSource.WidthFraction;
            var stepBase = this.stepSource.StepCandidates.Last();
            // exponent is the least power of stepBase for which the largest candidate times
            // stepBase^exponent reaches the target. Example with ScaleFactor 1: target 0.03 gives
            // ceil(-1.52 - 1) = -2, so 0.01, 0.02 and 0.05 are tried and 0.05 is the first that is
            // at least 0.03.
            var exponent = System.Math.Ceiling(System.Math.Log(target / this.stepSource.ScaleFactor, stepBase) - System.Math.Log(this.stepSource.StepCandidates.Last(), stepBase));
            // Keeps -1 only if no candidate reaches the target.
            var step = -1d;
            foreach (var candidate in this.stepSource.StepCandidates)
            {
                if (candidate * System.Math.Pow(stepBase, exponent) >= target / this.stepSource.ScaleFactor)
                {
                    step = candidate;
                    break;
                }
            }
            // Converts the result back to SI. With ScaleFactor 0.001, target 0.03 becomes 30, the
            // exponent is 1, the first fit is 5 × 10 = 50 and the result is 0.05. With candidates
            // 1, 2, 5 and 10 the chosen step is at most about 2.5 times the target.
            return this.stepSource.ScaleFactor * step * System.Math.Pow(stepBase, exponent);
        }
    }
}
