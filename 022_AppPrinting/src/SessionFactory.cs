using s4dtg;
using s4dtgg;

namespace App.Printing
{
    /// <summary>
    /// Builds an interactive session with default layout options shared by projector, renderer and
    /// context.
    /// </summary>
    public class SessionFactory : epgu
    {
        public ephg CreateSession()
        {
            var options = new LayoutOptions();
            // The same options instance feeds projection and rendering so both agree on metrics.
            var session = new LayoutSession(new BoundsProjector(options, new TextMeasurer()), true, null);
            IDrawer drawer = new Visualizer2DControl(new ObjectRenderer(options, session));
            return new SessionContext(options, drawer, session);
        }
    }
}
