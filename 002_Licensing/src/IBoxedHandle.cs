/*
 * Disposable wrapper that exposes its content only as an untyped object.
 */
using System;

namespace Licensing
{
    internal interface IBoxedHandle : IDisposable
    {
        object Content { get; }
    }
}
