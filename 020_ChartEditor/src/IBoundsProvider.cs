/*
 * Declares a single operation that computes a bounding box for a label, given a mapping and a
 * render context.
 */
using s4dtg;
using RenderContext = s4dtg.Alignment2;

using static System.Math;

namespace ChartEditor
{
    /// <summary>Interface <c>IBoundsProvider</c>.</summary>
    public interface IBoundsProvider
    {
        s4ge.BoundingBox ComputeBounds(ILabel layer, s4ge.IMapping mapping, RenderContext context);
    }
}
