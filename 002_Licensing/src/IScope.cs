/*
 * Disposable scope that exposes a thread-safe list of doubles.
 */
using System;

namespace Licensing
{
    internal interface IScope : IDisposable
    {
        Licensing.ThreadSafeDoubleList Values { get; }
    }
}
