using System;

namespace Licensing
{
    /// <summary>
    /// A visual of the 2D views: a scene node that owns its subscriptions and lets them go on Dispose.
    /// </summary>
    internal interface IBackground : s4dtg.IChartElement, IDisposable
    {
    }
}
