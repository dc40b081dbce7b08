using System;

namespace s4sy
{
    /// <summary>
    /// The client's connection to the local database service that holds the loudspeaker library.
    /// </summary>
    public interface ILocalServer : IDisposable
    {
        /// <summary>
        /// Raised when the service's content changes.
        /// </summary>
        event Action ContentChanged;

        /// <summary>
        /// The service key, handed on to the query factory's product information.
        /// </summary>
        string ServiceKey { get; }

        /// <summary>
        /// What went wrong while reaching the service; empty while it runs.
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Where the service was looked for, shown below Error.
        /// </summary>
        string Location { get; }

        /// <summary>
        /// Whether the service could be reached.
        /// </summary>
        bool IsAvailable();

        /// <summary>
        /// Runs the query against what the service holds and returns its answer.
        /// </summary>
        T Execute<T>(IQueryCallback<T> query);

        /// <summary>
        /// Makes the change to the library: stores or removes the item.
        /// </summary>
        void Execute(ICommandObject command, IQueryResult item);
    }
}
