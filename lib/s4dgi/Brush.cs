using System.Drawing;

namespace s4dgi
{
    /// <summary>
    /// The three colours that a shaded element is drawn with (016's ShadedColors).
    /// </summary>
    public interface Brush
    {
        Color Primary { get; }

        Color Secondary { get; }

        Color Tertiary { get; }
    }
}
