using System.Collections.Generic;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// Makes the items that the local server stores.
    /// </summary>
    public class StandardItemFactory : ItemFactory
    {
        public IQueryResult CreateItem(string id, object data, string creator, string version, DataTypeDescriptor dataType, string name,
            string description, IEnumerable<string> names, IDictionary<string, string> flags, IEnumerable<ItemTag> tags, IEnumerable<ItemImage> images)
        {
            return new QueryResult(id, data, creator, version, dataType, name, description, names, flags, tags, images);
        }
    }
}
