using Geometry;

namespace s4dtg
{
    /// <summary>
    /// Measures a text: the box it takes per unit of font size, placed against its anchor.
    /// </summary>
    public interface IBoundsSource
    {
        BoundingBox MeasureText(ILabel text);
    }
}
