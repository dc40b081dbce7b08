/*
 * Returns a new PageRenderer on each call and keeps no state.
 */
using s4dtg;
using ChartEditor;

namespace App.Printing
{
    public class RendererFactory : IRendererFactory
    {
        public IRenderer CreateRenderer()
        {
            return new PageRenderer();
        }
    }
}
