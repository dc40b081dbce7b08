using System.Collections.Generic;
using System.Linq;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// Builds the library browser's queries over the library's columns: the search text is looked
    /// for in Name, Version, Creator, Description and Tags, and the creator is the manufacturer.
    /// </summary>
    public class LocalQueryServer : IStandardQueryFactory
    {
        private const string CreatorProperty = "Creator";

        private static readonly string[] SearchColumns = { "Name", "Version", CreatorProperty, "Description", "Tags" };

        private readonly IProductInfo productInfo;

        public LocalQueryServer(IProductInfo productInfo)
        {
            Geometry.ArgumentGuard.ThrowIfNullNamed(productInfo, nameof(productInfo));
            this.productInfo = productInfo;
        }

        public IQueryObject CreateForCreators()
        {
            return new StandardQuery<IEnumerable<string>>(productInfo.LocalServerKey, SearchColumns, (query, matches) =>
                matches.Select(item => item.Creator).Where(creator => creator != string.Empty).Distinct().OrderBy(creator => creator).ToList());
        }

        public IFilterOutput<IEnumerable<IQueryResult>> CreateForPage()
        {
            return new StandardQuery<IEnumerable<IQueryResult>>(productInfo.LocalServerKey, SearchColumns, (query, matches) =>
                matches.Skip((query.Page - 1) * query.PageSize).Take(query.PageSize).ToList());
        }

        public IFilterOutput<int> CreateForCount()
        {
            return new StandardQuery<int>(productInfo.LocalServerKey, SearchColumns, (query, matches) => matches.Count);
        }

        public IQueryCallback<int> CreateForPageOfItem(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            return Filtered(new StandardQuery<int>(productInfo.LocalServerKey, SearchColumns, (query, matches) =>
            {
                // An item outside the filter is looked for on the first page.
                var index = matches.ToList().FindIndex(item => item.Id == id);
                return index < 0 ? 1 : index / pageSize + 1;
            }), flags, searchText, creators);
        }

        public IQueryCallback<IEnumerable<IQueryResult>> CreateForFilters(IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            return Filtered(All(), flags, searchText, creators);
        }

        public IQueryCallback<IQueryResult> CreateForId(string id) => Where(First(), "Id", new[] { id });

        public IQueryCallback<int> CreateForTotalCount() => CreateForCount();

        /// <summary>
        /// The first item with the given name, or null.
        /// </summary>
        public IQueryCallback<IQueryResult> CreateForName(string name) => Where(First(), "Name", new[] { name });

        public IFilterOutput<IEnumerable<IQueryResult>> CreateForCriteria() => All();

        public IQueryCallback<IEnumerable<IQueryResult>> CreateForIds(IEnumerable<string> ids) => Where(All(), "Id", ids);

        public IQueryCallback<IEnumerable<IQueryResult>> In(string flag, IEnumerable<string> values) => Where(All(), "Flags." + flag, values);

        private StandardQuery<IEnumerable<IQueryResult>> All()
        {
            return new StandardQuery<IEnumerable<IQueryResult>>(productInfo.LocalServerKey, SearchColumns, (query, matches) => matches.ToList());
        }

        private StandardQuery<IQueryResult> First()
        {
            return new StandardQuery<IQueryResult>(productInfo.LocalServerKey, SearchColumns, (query, matches) => matches.FirstOrDefault());
        }

        private static StandardQuery<T> Where<T>(StandardQuery<T> query, string property, IEnumerable<string> values)
        {
            foreach (var value in values)
                query.AddCondition(property, value);
            return query;
        }

        private static StandardQuery<T> Filtered<T>(StandardQuery<T> query, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            query.SetSearchText(searchText);
            foreach (var flag in flags)
                query.AddCondition("Flags." + flag.Key, flag.Value);
            foreach (var creator in creators)
                query.AddCondition(CreatorProperty, creator);
            return query;
        }
    }
}
