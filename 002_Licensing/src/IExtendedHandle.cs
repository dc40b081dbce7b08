/*
 * Disposable chart element and background that can be suspended and resumed.
 */
using System;

namespace Licensing
{
    internal interface IExtendedHandle : IBackground, s4dtg.IChartElement, IDisposable
    {
        void Suspend();
        void Resume();
    }
}
