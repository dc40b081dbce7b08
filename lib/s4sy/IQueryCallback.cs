using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// A query that the server runs: it turns the items matching its criteria, in the service's
    /// order, into its answer.
    /// </summary>
    public interface IQueryCallback<T> : IQueryObject
    {
        T Answer(IList<IQueryResult> matches);

        /// <summary>
        /// Runs the query against the server its factory was made for and returns its answer.
        /// </summary>
        T Run();
    }
}
