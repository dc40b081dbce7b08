/*
 * Disposable source of point-path clusters that raises a parameterless Invalidated event.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal interface IHistoryHandle : IDisposable
    {
        event System.Action Invalidated;
        System.Collections.Generic.IEnumerable<Licensing.PointPath> GetClusters();
    }
}
