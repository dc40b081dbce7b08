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

        private readonly bbat productInfo;

        public LocalQueryServer(bbat productInfo)
        {
            Geometry.ArgumentGuard.ThrowIfNullNamed(productInfo, nameof(productInfo));
            this.productInfo = productInfo;
        }

        public IQueryObject yjwf()
        {
            return new StandardQuery<IEnumerable<string>>(SearchColumns, (query, matches) =>
                matches.Select(item => item.ebmi).Where(creator => creator != string.Empty).Distinct().OrderBy(creator => creator).ToList());
        }

        public IFilterOutput<IEnumerable<IQueryResult>> yjwg()
        {
            return new StandardQuery<IEnumerable<IQueryResult>>(SearchColumns, (query, matches) =>
                matches.Skip((query.ouje - 1) * query.oujf).Take(query.oujf).ToList());
        }

        public IFilterOutput<int> yjwh()
        {
            return new StandardQuery<int>(SearchColumns, (query, matches) => matches.Count);
        }

        public IQueryCallback<int> yjwo(string id, int pageSize, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            return Filtered(new StandardQuery<int>(SearchColumns, (query, matches) =>
            {
                // An item outside the filter is looked for on the first page.
                var index = matches.ToList().FindIndex(item => item.ebmh == id);
                return index < 0 ? 1 : index / pageSize + 1;
            }), flags, searchText, creators);
        }

        public IQueryCallback<IEnumerable<IQueryResult>> yjwp(IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            return Filtered(new StandardQuery<IEnumerable<IQueryResult>>(SearchColumns, (query, matches) => matches.ToList()),
                flags, searchText, creators);
        }

        private static StandardQuery<T> Filtered<T>(StandardQuery<T> query, IDictionary<string, string> flags, string searchText, IEnumerable<string> creators)
        {
            query.ximp(searchText);
            foreach (var flag in flags)
                query.ximq("Flags." + flag.Key, flag.Value);
            foreach (var creator in creators)
                query.ximq(CreatorProperty, creator);
            return query;
        }
    }
}
