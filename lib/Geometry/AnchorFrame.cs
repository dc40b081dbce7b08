using System;
using S4.Core;

namespace Geometry
{
    /// <summary>
    /// A rectangle as its readers see it (002's bounds of views, fitted and editable sections;
    /// 020 calls it Extent): its corners, and Changed when it is set anew (ViewBounds).
    /// </summary>
    public interface AnchorFrame
    {
        Point2D Min { get; }

        Point2D Max { get; }

        event Action Changed;
    }
}
