using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// The points of a mesh.
    /// </summary>
    public class ItemCollection : List<ItemLayer>
    {
    }
}
