/*
 * Disposable controller that can be shown.
 */
using System;

namespace Licensing
{
    internal interface IRelease : IDisposable
    {
        void Show();
    }
}
