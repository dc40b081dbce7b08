using System.Collections.Generic;
using S4.Core;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// An open polyline of a scene node (022 calls it epha). Clone() gives a copy that later changes
    /// of the line do not reach.
    /// </summary>
    public interface IDrawable
    {
        IReadOnlyList<Point2D> Points { get; }

        double Width { get; }

        FillMode Style { get; }

        LineEnd Ends { get; }

        IPaint Color { get; }

        IDrawable Clone();
    }
}
