/*
 * Disposable controller that can be shown.
 */
using System;

namespace Licensing
{
    public interface ITokenHandle : IDisposable
    {
        void Show();
    }
}
