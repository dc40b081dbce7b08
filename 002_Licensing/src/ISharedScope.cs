/*
 * Disposable chart element and background tied to one sound source panel.
 */
using System;

namespace Licensing
{
    internal interface ISharedScope : IBackground, s4dtg.IChartElement, IDisposable
    {
        Licensing.IPanelModel SoundSource { get; }
    }
}
