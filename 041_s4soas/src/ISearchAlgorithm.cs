/*
 * Contract for a search that adjusts a context's candidates against points within one sample
 * range.
 */
using System.Collections.Generic;
using S4.Core;
using Geometry;
using Frame = Geometry.PlaneWithCoordinateSystem;

namespace s4soas
{
    public interface ISearchAlgorithm
    {
        void Optimize(ISearchContext auto, List<Vector2> points, Frame lead, int from, int to);
    }
}
