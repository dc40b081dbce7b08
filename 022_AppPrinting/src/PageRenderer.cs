using System.Collections.Generic;
using System.Drawing;
using s4dtg;
using s4dtgg;
using Geometry;

namespace App.Printing
{
    class PageRenderer : IRenderer
    {
        /// <summary>Rasterizes the layout.</summary>
        /// <param name="elements">The elements of the layout.</param>
        /// <param name="graphics">The graphics to be used for rendering.</param>
        /// <param name="pageSettings">The settings of the page.</param>
        public void Render(ICollection<ephh> elements, Graphics graphics, PageSettings pageSettings)
        {
            // Inches per metre times horizontal DPI gives device pixels per metre, so margins are
            // in metres; 0.01 at 96 DPI gives 37.
            var dpim = 39.37007874015748 * graphics.DpiX;
            // Casting to int truncates each margin toward zero.
            var physicalMargins = new Margins((int) (pageSettings.bfni.xwlg * dpim), (int) (pageSettings.bfni.xwlh * dpim), (int) (pageSettings.bfni.xwli * dpim), (int) (pageSettings.bfni.xwlj * dpim));
            var layoutMetrics = new LayoutOptions(pageSettings.bfnh, pageSettings.bfnj, pageSettings.bfnb, pageSettings.bfnc, pageSettings.bfnk, pageSettings.bfnd, pageSettings.bfne, physicalMargins, pageSettings.bfnm);

            // The session is disposed after painting, so the renderer must not be kept past this
            // block.
            using (var session = new LayoutSession(new BoundsProjector(layoutMetrics, new TextMeasurer()), pageSettings.bfnf, pageSettings.bfng))
            {
                // Elements are loaded into the session before the renderer is created and painted.
                session.nhcl(elements);
                var renderer = new ObjectRenderer(layoutMetrics, session);
                renderer.Paint(graphics);
            }
        }
    }
}
