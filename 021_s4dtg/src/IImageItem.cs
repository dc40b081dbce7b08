using System.Drawing;
using S4.Core;

namespace s4dtg
{
    /// <summary>
    /// A picture of a scene node, with its size, anchor point, alignment to the anchor and opacity.
    /// </summary>
    public interface IImageItem
    {
        Image Image { get; }

        double Width { get; }

        double Height { get; }

        Point2D Position { get; }

        LabelPosition Alignment { get; }

        double Opacity { get; }
    }
}
