/*
 * Prints a set of chart elements onto a Graphics. It converts the page margins to device units,
 * builds a viewport, loads the elements into a scene tree and paints them.
 */
using System.Collections.Generic;
using System.Drawing;
using s4dtg;
using ChartEditor;
using Geometry;

namespace App.Printing
{
    class PageRenderer : IRenderer
    {
        /// <summary>Rasterizes the layout.</summary>
        /// <param name="elements">The elements of the layout.</param>
        /// <param name="graphics">The graphics to be used for rendering.</param>
        /// <param name="pageSettings">The settings of the page.</param>
        public void Render(ICollection<IChartElement> elements, Graphics graphics, IViewOptions pageSettings)
        {
            // Scales page units by DpiX. For a DpiX of 100 this factor is about 3937, so a margin
            // of 0.01 becomes 39 after the int cast truncates it.
            var dpim = 39.37007874015748 * graphics.DpiX;
            var physicalMargins = new System.Drawing.Printing.Margins((int) (pageSettings.Style.Left * dpim), (int) (pageSettings.Style.Right * dpim), (int) (pageSettings.Style.Top * dpim), (int) (pageSettings.Style.Bottom * dpim));
            var layoutMetrics = new PlotViewport(pageSettings.Bounds, pageSettings.PrimaryMode, pageSettings.OffsetX, pageSettings.OffsetY, pageSettings.Alignment, pageSettings.Width, pageSettings.Height, physicalMargins, pageSettings.SecondaryMode);

            using (var measurer = new TextMeasurer())
            using (var session = new SceneTree(new BoundsProjector(layoutMetrics, measurer), pageSettings.IsClosed, pageSettings.Indices))
            {
                // Nodes are added before painting, and both disposables are released once painting
                // returns.
                session.AddNodes(elements);
                var renderer = new ObjectRenderer(layoutMetrics, session);
                renderer.Paint(graphics);
            }
        }
    }
}
