using System.Drawing;
using S4.Core;

namespace s4dtg
{
    /// <summary>
    /// A picture of a scene node, with its size, anchor point, alignment to the anchor and opacity.
    /// </summary>
    public interface IImageItem
    {
        Image urgd { get; }

        double urge { get; }

        double urgf { get; }

        Point2D urgg { get; }

        LabelPosition urgh { get; }

        double urgi { get; }
    }
}
