using System;

namespace Licensing
{
    /// <summary>
    /// A node of the 2D views' tool tree that owns its tools and lets them go on Dispose.
    /// </summary>
    internal interface ISession2 : s4dtd.IGridNode, IDisposable
    {
    }
}
