/*
 * Disposable handle whose GetResult returns an Optional record.
 */
using System;

namespace Licensing
{
    internal interface ISourceHandle : IDisposable
    {
        s4co.Optional<Licensing.IRecord> GetResult();
    }
}
