/*
 * Disposable view model that exposes a sub-array document model and an untyped view.
 */
using System;

namespace Licensing
{
    internal interface IScanner : IDisposable
    {
        Licensing.IDocumentModel SubArray { get; }
        object GetView();
    }
}
