/*
 * Draws a small arrowhead with a short tail, pinned to the corner of the shown section that has
 * the smallest X and the largest Y, using colors from the theme. Colors are read first and the
 * shapes are then rebuilt from scratch, because the fill and outline are baked into the shapes
 * when they are built. Both theme events reload the colors and rebuild the shapes, while a change
 * of bounds only moves the layout frame.
 */
namespace Licensing
{
    using System.Collections.Generic;
    using S4.Core;
    using global::Geometry;
    using s4dr;
    using s4dtd;
    using s4dtg;
    using s4dti;

    internal class ArrowPresenter : VisualBase
    {
        /// <summary>
        /// X of the triangle's base before the offset is added; the tail also starts at this X.
        /// </summary>
        private const double ArrowLength = 0.003d;
        private readonly IBoundsProvider shownSection;
        private readonly ThemeManager themeManager;
        private readonly IIntMap dimensions;
        private readonly ICollection<IDrawable> segments =
            new List<IDrawable>();
        /// <summary>
        /// Added to every vertex, this shifts the whole shape by +0.002 in X and -0.01 in Y, away
        /// from the anchor corner.
        /// </summary>
        private readonly Point2D offset = new Point2D(0.002d,
            -0.01d);
        private readonly List<Arrow> arrows = new List<Arrow>();
        private IPaint backgroundColor;
        private IPaint outlineColor;
        public ArrowPresenter(IBoundsProvider shownSection,
            ThemeManager themeManager,
            IIntMap dimensions)
        {
            // Shape points are in physical units, while the overrides below put line widths in
            // data units and image sizes in pixels.
            this.PointUnit = s4dtg.Alignment2.Physical;
            this.themeManager = themeManager;
            this.dimensions = dimensions;
            this.themeManager.ThemeChanged += this.OnThemeChanged;
            this.themeManager.ThemeIdsChanged += this.OnThemeChanged;
            this.shownSection = shownSection;
            this.shownSection.Bounds.Changed += this.UpdatePosition;
            this.LoadColors();
            this.BuildShapes();
            this.UpdatePosition();
        }
        public override int Depth => this.dimensions.Dimension4500B;
        public override ICollection<IDrawable> Lines => this.segments;
        public override ICollection<Arrow> Arrows => this.arrows;
        public override s4dtg.Alignment2 LineWidthUnit => s4dtg.Alignment2.Data;
        public override s4dtg.Alignment2 ImageSizeUnit => s4dtg.Alignment2.Pixel;
        public override s4dtg.Alignment2 TextSizeUnit => s4dtg.Alignment2.Physical;
        private void OnThemeChanged()
        {
            this.LoadColors();
            this.BuildShapes();
        }
        /// <summary>
        /// This overload matches ThemeIdsChanged; it ignores which ids changed and always does a
        /// full reload.
        /// </summary>
        private void OnThemeChanged(List<long> changedIds)
        {
            this.LoadColors();
            this.BuildShapes();
        }
        private void LoadColors()
        {
            this.backgroundColor = this.themeManager.GetColor("Arrow_BackgroundColor");
            this.outlineColor = this.themeManager.GetColor("Arrow_OutlineColor");
        }
        private void BuildShapes()
        {
            // Clearing both lists first stops repeated theme changes from piling up duplicate
            // shapes.
            this.arrows.Clear();
            this.segments.Clear();
            // The tip is at the offset origin and the base is at X = 0.003, spanning Y ±0.0015, so
            // the head is 0.003 long and 0.003 wide. Its fill is the background paint's color for
            // the None highlight state.
            ArrowShape arrow = new ArrowShape(new PathGeometry(new List<Point2D>
                {
                    new Point2D(0.0d,
                        0.0d) + this.offset,
                    new Point2D(ArrowPresenter.ArrowLength,
                        -0.0015d) + this.offset,
                    new Point2D(ArrowPresenter.ArrowLength,
                        0.0015d) + this.offset
                }),
                new SolidColorPaint(this.backgroundColor.Fill[s4dr.HighlightState.None]),
                this.outlineColor);
            this.arrows.Add(arrow);
            // The tail runs from the centre of the base at X 0.003 to X 0.006, so it is as long as
            // the head.
            LineShape segment =
                new LineShape(new List<Point2D>
                {
                    new Point2D(ArrowPresenter.ArrowLength,
                        0.0d) + this.offset,
                    new Point2D(0.006d,
                        0.0d) + this.offset
                }, this.outlineColor);
            this.segments.Add(segment);
            // Content change is signalled only after both lists are filled, so listeners never see
            // a head without its tail.
            this.OnContentChanged();
        }
        private void UpdatePosition()
        {
            // Bounds Min.X paired with Max.Y picks the corner with the smallest X and the largest
            // Y.
            Point2D anchor = new Point2D(this.shownSection.Bounds.Min.X,
                this.shownSection.Bounds.Max.Y);
            this.Layout.Frame.Offset = anchor;
        }
    }
}
