/*
 * Declares a ranked document with an id, editable lists of positions and markers, a preview, and
 * sections made of integer ranges. Each range is just a start and end pair.
 */
using System.Collections.Generic;
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public interface IDocument : IRanked
    {
        ulong Id { get; }
        IList<Vector> Positions { get; }
        IList<Marker> Markers { get; }
        IEnumerable<ISection> Sections { get; }
        IPreview Preview { get; }
    }
    public interface ISection
    {
        IEnumerable<IRange> Ranges { get; }
    }
    public interface IRange
    {
        int Start { get; }
        int End { get; }
    }
}
