/*
 * Disposable session with an id, token and endpoint that stores binary documents, reads from any
 * IProvider, tries to flush, and raises Closed.
 */
using System;

namespace Documents
{
    public interface IDocumentSession : IDisposable
    {
        string SessionId { get; }
        string Token { get; }
        string Endpoint { get; }

        bool TryFlush();

        void Store(IBinaryDocument result, IDocument meta);

        O Read<O>(IProvider<O> output);

        event Action Closed;
    }
}
