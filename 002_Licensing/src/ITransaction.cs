/*
 * Disposable settings change that holds original and modified buffers and offers apply, commit and
 * revert.
 */
using System;

namespace Licensing
{
    internal interface ITransaction : IDisposable
    {
        s4sin.SignalBuffer OriginalSettings { get; }
        s4sin.SignalBuffer ModifiedSettings { get; }
        void Apply();
        void Commit();
        void Revert();
    }
}
