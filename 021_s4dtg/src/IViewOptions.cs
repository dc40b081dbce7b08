using System.Collections.Generic;
using Geometry;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// What a page of a 2-D view shows and how (020's ViewOptions; 022's PageRenderer calls it
    /// PageSettings): its size in pixels, fit and anchor of the world bounds, the scales of the fit
    /// modes that keep the user's scale, margins, pixel origin, and which depth groups hide labels.
    /// </summary>
    public interface IViewOptions
    {
        double OffsetX { get; }

        double OffsetY { get; }

        int Width { get; }

        int Height { get; }

        bool IsClosed { get; }

        IEnumerable<int> Indices { get; }

        BoundingBox Bounds { get; }

        RenderStyle Style { get; }

        Brush PrimaryMode { get; }

        AlignmentKind Alignment { get; }

        IPaint Layout { get; }

        Brush SecondaryMode { get; }
    }
}
