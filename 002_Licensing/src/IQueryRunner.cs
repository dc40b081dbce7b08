/*
 * Imports image-info items from a value store.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IQueryRunner
    {
        System.Collections.Generic.IEnumerable<Licensing.IImageInfo> ImportItems(esbb.IValueStore store);
    }
}
