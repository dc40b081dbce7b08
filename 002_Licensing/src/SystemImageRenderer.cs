/*
 * Renders a set of chart elements into a bitmap. Each public method chooses a pixel size and a
 * view rectangle, then the shared Render fills the background, calls DrawAction with ViewOptions
 * built from the visualizer factory's settings, and outlines the image in black. DrawAction starts
 * as a renderer from RendererFactory and can be replaced before rendering.
 */
using S4.Core;
using s4dtg;
using ChartEditor;
using App.Printing;
using Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
namespace Licensing
{
    class SystemImageRenderer : IImageTinter
    {
        private IGridVisualizerFactory visualizerFactory;
        private IBoundsProvider boundsProvider;
        private ICollection<IChartElement> elements;
        private Action<ICollection<IChartElement>, Graphics, ViewOptions> drawAction;
        public SystemImageRenderer(IGridVisualizerFactory factory, IBoundsProvider bounds, ICollection<IChartElement> items)
        {
            visualizerFactory = factory;
            boundsProvider = bounds;
            elements = items;
            // This default creates a new renderer on every draw.
            DrawAction = (list, graphics, drawInfo) => { new RendererFactory().CreateRenderer().Render(list, graphics, drawInfo); };
        }
        public Action<ICollection<IChartElement>, Graphics, ViewOptions> DrawAction
        {
            get => drawAction;
            set => drawAction = value;
        }
        public Bitmap RenderToWidth(int width, Color background)
        {
            // The height comes from the provider's aspect ratio, while the view covers the factory
            // grid. For example, bounds of 20x10 give aspect 2, so width 400 yields height 200.
            var aspect = boundsProvider.Bounds.Width / boundsProvider.Bounds.Height;
            int height = (int)(width / aspect);
            return Render(width, height, new ViewBounds(visualizerFactory.Grid.Min, visualizerFactory.Grid.Max), background);
        }
        public Bitmap RenderByColor(Color background)
        {
            // The grid extent divided by the pixel size in metres gives a pixel count, which is
            // then scaled by Right and Bottom. The int casts truncate any fraction.
            double width = (visualizerFactory.Grid.Max.X - visualizerFactory.Grid.Min.X) / DisplayUnits.PixelSizeMeters;
            double height = (visualizerFactory.Grid.Max.Y - visualizerFactory.Grid.Min.Y) / DisplayUnits.PixelSizeMeters;
            width *= visualizerFactory.Right;
            height *= visualizerFactory.Bottom;
            return Render((int)width, (int)height, new ViewBounds(visualizerFactory.Grid.Min, visualizerFactory.Grid.Max), background);
        }
        public Bitmap RenderSize(int width, int height, Color background)
        {
            return Render(width, height, boundsProvider.Bounds, background);
        }
        private Bitmap Render(int width, int height, ViewBounds view, Color background)
        {
            Bitmap ret = new Bitmap(width, height);
            // The colour argument only fills the bitmap; the factory's own Background value goes
            // into ViewOptions for the drawing step.
            ViewOptions drawInfo = new ViewOptions(width, height, visualizerFactory.AutoRefresh, visualizerFactory.SelectedIds, new BoundingBox(view.Min, view.Max), new RenderStyle(0, 0, 0, 0), visualizerFactory.Background, visualizerFactory.Right, visualizerFactory.Bottom, AlignmentKind.Uniform, visualizerFactory.Palette, s4dtg.Brush.BottomLeft);
            using (Graphics g = Graphics.FromImage(ret))
            using (System.Drawing.Brush brush = new SolidBrush(background))
            {
                g.FillRectangle(brush, 0, 0, width, height);
                DrawAction(elements, g, drawInfo);
                // The outline uses width-1 and height-1 so that its right and bottom edges stay
                // inside the bitmap.
                g.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
            }
            return ret;
        }
    }
}
