using System;

namespace Licensing
{
    /// <summary>
    /// A tool of the 2D views (hover, drag, snap handles) that owns its subscriptions and lets them
    /// go on Dispose.
    /// </summary>
    internal interface DisposableResource : s4dtd.ICellBehavior, IDisposable
    {
    }
}
