using System;
using S4.Core;

namespace s4dtd
{
    /// <summary>
    /// What a behaviour of a 2-D view draws while it acts (020's EditToolBase.Frame; 002's tools set
    /// their own or a null one): its turn and the mapping of its points, with Changed when they change.
    /// </summary>
    public interface Curve
    {
        double Angle { get; }

        event Action Changed;

        Point2D Transform(Point2D point);
    }
}
