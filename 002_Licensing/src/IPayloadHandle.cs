/*
 * Disposable holder that exposes view data as an untyped object.
 */
using System;

namespace Licensing
{
    internal interface IPayloadHandle : IDisposable
    {
        object ViewData { get; }
    }
}
