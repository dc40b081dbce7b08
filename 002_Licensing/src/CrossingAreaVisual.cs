/*
 * Draws a crossing-area marker at the target point of one connection. The marker is a circle of
 * radius 5, a filled rectangular frame sized from the theme's warning image, and a child warning
 * symbol from the injected factory. The constructor positions the visual, creates the child, reads
 * the colors and image size, and then builds the shapes; later theme events only recolor them. A
 * Disconnected event moves the visual to the connection's current Target. Dispose detaches the
 * handlers and disposes the child symbol.
 */
using System.Collections.Generic;
using System.Linq;
using Geometry;

namespace Licensing
{
    internal class CrossingAreaVisual : s4dtd.VisualBase, IBackground
    {
        public CrossingAreaVisual(IConnectionEntry miniSpeakerLine,
                              s4dti.ThemeManager themeManager,
                              IIntMap layerInfo,
                              IItemLookup2 warningVisualFactory)
        {
            // Points are in pixel units, so the radius 5 and the frame offsets below are pixel
            // distances.
            PointUnit = s4dtg.Alignment2.Pixel;

            m_miniSpeakerLine = miniSpeakerLine;
            // On Disconnected only the position is refreshed; the shapes are kept as they are.
            m_miniSpeakerLine.Disconnected += updateVisualProperties;
            m_themeManager = themeManager;
            m_themeManager.ThemeChanged += OnUpdateColors;
            m_themeManager.ThemeIdsChanged += OnUpdateColors;
            m_layerInfo = layerInfo;
            m_warningVisualFactory = warningVisualFactory;

            // Order matters: updateQuotientsForTheme must run before updateGeometry, which reads
            // the colors and symbol size it stores.
            updateReferencePosition();
            createWarningVisu();
            updateQuotientsForTheme();
            updateGeometry();
        }

        private void updateVisualProperties()
        {
            updateReferencePosition();
        }

        private void OnUpdateColors()
        {
            applyThemeColors();
        }

        private void OnUpdateColors(List<long> obj)
        {
            applyThemeColors();
        }

        /// <summary>
        /// Only the colors of the existing circle and frame are reassigned; their geometry is built
        /// once, in the constructor.
        /// </summary>
        private void applyThemeColors()
        {
            updateQuotientsForTheme();
            circle.Color = m_circleFillingColor;
            frame.Outline = m_graphicsBorderlineColor;
            frame.Fill = m_graphicsBackgroundColor;
            OnContentChanged();
        }

        /// <summary>
        /// Reads the colors and the size of the warning image from the current theme.
        /// </summary>
        private void updateQuotientsForTheme()
        {
            m_circleFillingColor = m_themeManager.GetColor("SideView_CrossingAreasWarning_CircleColor");
            m_graphicsBackgroundColor = m_themeManager.GetColor("Charts_BackroundColor");
            m_graphicsBorderlineColor = m_themeManager.GetColor("Charts_ForegroundColor");
            s4dti.IImagePaint themeQuo = m_themeManager.GetImage("warning");
            // The image size in pixels sets the frame width and height in updateGeometry.
            m_symbolWidth = themeQuo.Image.Width;
            m_symbolHeight = themeQuo.Image.Height;
        }

        /// <summary>
        /// Moves the visualization to the target point of the connection.
        /// </summary>
        private void updateReferencePosition()
        {
            // The circle, frame and warning child are built around the origin, so this offset
            // places all of them at the connection's Target.
            base.Layout.Frame.Offset = m_miniSpeakerLine.Target;
        }

        private void updateGeometry()
        {
            int resolution = 32;
            double radius = 5;
            List<EventRunner.Point2D> vertices = new List<EventRunner.Point2D>();
            // i runs up to resolution inclusive, giving 33 vertices whose last one, at angle 2π,
            // equals the first, so the circle outline closes.
            for (int i=0; i <= resolution; i++)
            {
                vertices.Add(new EventRunner.Point2D(radius * System.Math.Cos(2 * System.Math.PI / resolution * i), radius * System.Math.Sin(2 * System.Math.PI / resolution * i)));
            }
            circle = new s4dtd.LineShape(vertices, m_circleFillingColor, OUTLINE_WIDTH, s4dtg.FillMode.sold, s4dtg.LineEnd.Flat);
            quadPolyLines.Add(circle);

            vertices.Clear();
            // The rectangle extends 4 px past the symbol on each side and from y = 7 to 6 px
            // beyond the symbol height; a 16×16 image gives x from -12 to 12 and y from 7 to 29.
            vertices.Add(new EventRunner.Point2D(-m_symbolWidth * 0.5 - 4, 7));
            vertices.Add(new EventRunner.Point2D(+m_symbolWidth * 0.5 + 4, 7));
            vertices.Add(new EventRunner.Point2D(+m_symbolWidth * 0.5 + 4, 7 + m_symbolHeight + 6));
            vertices.Add(new EventRunner.Point2D(-m_symbolWidth * 0.5 - 4, 7 + m_symbolHeight + 6));

            PathGeometry polygon = new PathGeometry(vertices);

            frame = new s4dtd.ArrowShape(polygon, m_graphicsBackgroundColor, m_graphicsBorderlineColor, SQR_OUTLINE_WIDTH, s4dtg.FillMode.sold, s4dtg.LineEnd.Flat);
            polygons.Add(frame);
        }

        private void createWarningVisu()
        {
            // The warning symbol sits at (0, 9), inside the frame's y range that starts at 7.
            m_warningVisual = m_warningVisualFactory.Create(new EventRunner.Point2D(0, 9));
            subVisualizations.Add(m_warningVisual);
        }

        #region IDisposable implementation

        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            m_miniSpeakerLine.Disconnected -= updateVisualProperties;
            m_themeManager.ThemeChanged -= OnUpdateColors;
            m_themeManager.ThemeIdsChanged -= OnUpdateColors;
            // The warning child is the only sub-visual and is disposed along with this visual.
            m_warningVisual.Dispose();
        }

        #endregion

        #region IBackground implementation

        public override int Depth
        {
            get
            {
                return m_layerInfo.Dimension6000;
            }
        }

        public override ICollection<s4dtg.IDrawable> Lines
        {
            get
            {
                return quadPolyLines;
            }
        }

        public override s4dtg.Alignment2 LineWidthUnit
        {
            get { return s4dtg.Alignment2.Pixel; }
        }

        public override ICollection<s4dtg.IChartElement> Children
        {
            get
            {
                return subVisualizations;
            }
        }

        public override ICollection<s4dtg.Arrow> Arrows
        {
            get
            {
                return polygons;
            }
        }

        #endregion

        #region Private members

        private readonly s4dti.ThemeManager m_themeManager;
        private s4dtd.LineShape circle;
        private s4dtd.ArrowShape frame;

        private s4dti.IPaint m_circleFillingColor;
        private s4dti.IPaint m_graphicsBorderlineColor;
        private s4dti.IPaint m_graphicsBackgroundColor;

        private readonly IConnectionEntry m_miniSpeakerLine;

        #endregion

        #region Private constants

        private readonly List<s4dtg.IDrawable> quadPolyLines = new List<s4dtg.IDrawable>();
        private readonly List<s4dtg.Arrow> polygons = new List<s4dtg.Arrow>();

        private const double SQR_RADIUS = 5.0;
        private const double OUTLINE_WIDTH = 2.0;
        private const double SQR_OUTLINE_WIDTH = 1.0;

        #endregion

        #region Private members

        private int m_symbolWidth;
        private int m_symbolHeight;
        private IBackground m_warningVisual;
        private const int SYMBOL_MARGIN = 4;

        private readonly IIntMap m_layerInfo;
        private readonly IItemLookup2 m_warningVisualFactory;

        private readonly List<s4dtg.IChartElement> subVisualizations = new List<s4dtg.IChartElement>();

        #endregion
    }
}
