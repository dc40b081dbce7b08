using System.Collections.Generic;

namespace s4dgi
{
    /// <summary>
    /// A mesh triangle given by its three corners.
    /// </summary>
    public interface ITriangle
    {
        IReadOnlyList<ICorner> Corners { get; }
    }
}
