using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// The edges of a mesh.
    /// </summary>
    public class EdgeList : List<Edge>
    {
    }
}
