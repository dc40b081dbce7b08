/*
 * Describes one searchable element: its bounds, transforms, offset, coefficient list, optional
 * parent and label. Index is the only settable member; it records which coefficient is chosen.
 */
using System.Collections.Generic;
using S4.Core;
using Geometry;
using Point3 = Geometry.Vector3;
using IncomingTransform = Geometry.PositionSystem;
using OutgoingTransform = Geometry.Orientation;

namespace s4soas
{
    public interface ICandidate
    {
        bool IsActive { get; }
        Point3 LowerBound { get; }
        Point3 UpperBound { get; }
        IncomingTransform Weight { get; }
        OutgoingTransform Cost { get; }
        Point3 Offset { get; }
        IList<double> Coefficients { get; }
        /// <summary>
        /// SubsetSearch first sets this to the smallest-magnitude coefficient position, or -1 when
        /// Coefficients is empty.
        /// </summary>
        int Index { get; set; }
        ICandidate Parent { get; }
        string Label { get; }
    }
}
