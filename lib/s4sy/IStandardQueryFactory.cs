using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// Builds the queries that the library browser runs against the local server.
    /// </summary>
    public interface IStandardQueryFactory
    {
        /// <summary>
        /// The creators (manufacturers) of the matching items, each once.
        /// </summary>
        IQueryObject CreateForCreators();

        /// <summary>
        /// One page of the matching items.
        /// </summary>
        IFilterOutput<IEnumerable<IQueryResult>> CreateForPage();

        /// <summary>
        /// The number of matching items.
        /// </summary>
        IFilterOutput<int> CreateForCount();

        /// <summary>
        /// The 1-based page on which the item with the given hash stands among the items that
        /// have the flags, the search text and one of the creators.
        /// </summary>
        IQueryCallback<int> CreateForPageOfItem(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators);

        /// <summary>
        /// All items that have the flags, the search text and one of the creators.
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> CreateForFilters(IDictionary<string, string> flags, string searchText, IEnumerable<string> creators);

        /// <summary>
        /// The item with the given hash, or null.
        /// </summary>
        IQueryCallback<IQueryResult> CreateForId(string id);

        /// <summary>
        /// The number of items in the library.
        /// </summary>
        IQueryCallback<int> CreateForTotalCount();

        /// <summary>
        /// The first item with the given name, or null.
        /// </summary>
        IQueryCallback<IQueryResult> CreateForName(string name);

        /// <summary>
        /// All items that match the criteria the caller adds.
        /// </summary>
        IFilterOutput<IEnumerable<IQueryResult>> CreateForCriteria();

        /// <summary>
        /// The items with one of the given hashes.
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> CreateForIds(IEnumerable<string> ids);

        /// <summary>
        /// The items whose entry (flag) holds one of the values; an item without the entry holds "".
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> In(string flag, IEnumerable<string> values);
    }
}
