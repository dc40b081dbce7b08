/*
 * Disposable chart element and background that adds and removes child backgrounds.
 */
using System;

namespace Licensing
{
    internal interface ISharedHandle : IBackground, s4dtg.IChartElement, IDisposable
    {
        void AddChild(IBackground child);
        void RemoveChild(IBackground child);
    }
}
