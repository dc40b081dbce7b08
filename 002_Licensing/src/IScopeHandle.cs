/*
 * Disposable converter from a query result item to media info.
 */
using System;

namespace Licensing
{
    internal interface IScopeHandle : IDisposable
    {
        Licensing.IMediaInfo Convert(s4sy.IQueryResult item);
    }
}
