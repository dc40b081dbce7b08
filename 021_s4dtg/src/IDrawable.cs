using System.Collections.Generic;
using S4.Core;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// An open polyline of a scene node (022 calls it epha). eutz() gives a copy that later changes
    /// of the line do not reach.
    /// </summary>
    public interface IDrawable
    {
        IReadOnlyList<Point2D> wvqq { get; }

        double wvqr { get; }

        FillMode wvqs { get; }

        LineEnd wvqt { get; }

        IPaint wvqu { get; }

        IDrawable eutz();
    }
}
