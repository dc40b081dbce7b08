using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// Makes an item of the library to be stored by the server.
    /// </summary>
    public interface ItemFactory
    {
        IQueryResult CreateItem(string id, object data, string creator, string version, DataTypeDescriptor dataType, string name,
            string description, IEnumerable<string> names, IDictionary<string, string> flags, IEnumerable<ItemTag> tags, IEnumerable<ItemImage> images);
    }
}
