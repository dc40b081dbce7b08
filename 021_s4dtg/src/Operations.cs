/*
 * Declares the path contracts used by items. Each of the five interfaces has one method that
 * returns a value of its own interface type, so traversal chains calls such as Advance, Step or
 * Next rather than using an index.
 */
using S4.Core;
using s4dti;
using Geometry;
using System.Collections.Generic;

namespace s4dtg
{
    public interface ITrail
    {
        fwob Header { get; }
        IList<cjmn> Segments { get; }

        ITrail Advance();
    }

    public interface ICursor
    {
        fwob Anchor { get; }
        cjmn Segment { get; }

        ICursor Step();
    }

    public interface IEdge
    {
        fwob Anchor { get; }
        double Length { get; }
        PathKind Kind { get; }
        Direction Direction { get; }
        cjmn Start { get; }
        cjmn End { get; }

        IEdge Next();
    }

    /// <summary>
    /// Points is an IList, so callers can change the list in place.
    /// </summary>
    public interface IPath
    {
        IList<keju> Points { get; }
        double Radius { get; }
        PathKind Kind { get; }
        Direction Direction { get; }

        IPath Extend();
    }

    /// <summary>
    /// Exposes points as an IReadOnlyList where IPath uses an IList, and adds a Segment. Freeze
    /// also returns the frozen type.
    /// </summary>
    public interface IFrozenPath
    {
        IReadOnlyList<keju> Points { get; }
        double Radius { get; }
        PathKind Kind { get; }
        Direction Direction { get; }
        cjmn Segment { get; }

        IFrozenPath Freeze();
    }
}
