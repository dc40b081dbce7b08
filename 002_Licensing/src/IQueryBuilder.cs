/*
 * Gets system definition items from a value store, with an optional sequence of ids that defaults
 * to null.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IQueryBuilder
    {
        System.Collections.Generic.IEnumerable<Licensing.IImageInfo> GetSystemDefinitionItems(esbb.IValueStore store, System.Collections.Generic.IEnumerable<int> ids = null);
    }
}
