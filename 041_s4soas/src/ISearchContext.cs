/*
 * Exposes the candidates being searched, a model transform, bounds and a SearchPhase status, plus
 * step and reset operations.
 */
using System.Collections.Generic;
using S4.Core;
using Geometry;
using Point3 = Geometry.Vector3;
using RigidTransform = Geometry.PositionOrientation2;

namespace s4soas
{
    public interface ISearchContext
    {
        IList<ICandidate> Candidates { get; }
        RigidTransform Model { get; }
        Point3 Bounds { get; }
        SearchPhase Status { get; }

        void ApplyStep(double step);
        void Reset();
    }
}
