/*
 * A named item that lists the names it depends on; Apply takes a query result and returns a bool.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IAttributeSource
    {
        System.Collections.Generic.IEnumerable<string> Dependencies { get; }
        string Name { get; }
        bool Apply(s4sy.IQueryResult item);
    }
}
