using System.Collections.Generic;

namespace s4dgi
{
    /// <summary>
    /// A surface given by coloured vertices, drawn within a tolerance.
    /// </summary>
    public interface IWeightedSurface
    {
        IEnumerable<IColoredVertex> ColoredVertices { get; }

        double Tolerance { get; }
    }
}
