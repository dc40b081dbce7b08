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
        IQueryObject yjwf();

        /// <summary>
        /// One page of the matching items.
        /// </summary>
        IFilterOutput<IEnumerable<IQueryResult>> yjwg();

        /// <summary>
        /// The number of matching items.
        /// </summary>
        IFilterOutput<int> yjwh();

        /// <summary>
        /// The 1-based page on which the item with the given hash stands among the items that
        /// have the flags, the search text and one of the creators.
        /// </summary>
        IQueryCallback<int> yjwo(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators);

        /// <summary>
        /// All items that have the flags, the search text and one of the creators.
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> yjwp(IDictionary<string, string> flags, string searchText, IEnumerable<string> creators);

        /// <summary>
        /// The item with the given hash, or null.
        /// </summary>
        IQueryCallback<IQueryResult> qocq(string id);

        /// <summary>
        /// The number of items in the library.
        /// </summary>
        IQueryCallback<int> qocl();

        /// <summary>
        /// The first item with the given name, or null.
        /// </summary>
        IQueryCallback<IQueryResult> CreateForName(string name);

        /// <summary>
        /// All items that match the criteria the caller adds.
        /// </summary>
        IFilterOutput<IEnumerable<IQueryResult>> qock();

        /// <summary>
        /// The items with one of the given hashes.
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> qocr(IEnumerable<string> ids);

        /// <summary>
        /// The items whose entry (flag) holds one of the values; an item without the entry holds "".
        /// </summary>
        IQueryCallback<IEnumerable<IQueryResult>> In(string flag, IEnumerable<string> values);
    }
}
