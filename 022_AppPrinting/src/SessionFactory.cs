/*
 * Builds an editing session in which one default PlotViewport is shared by the bounds projector,
 * the object renderer and the DocumentController, so all three read the same layout.
 */
using s4dtg;
using ChartEditor;

namespace App.Printing
{
    public class SessionFactory : IGridVisualizerProvider
    {
        public IGridVisualizerFactory CreateSession()
        {
            var options = new PlotViewport();
            var session = new SceneTree(new BoundsProjector(options, new TextMeasurer()), true, null);
            IVisualObject drawer = new Visualizer2DControl(new ObjectRenderer(options, session));
            return new DocumentController(options, drawer, session);
        }
    }
}
