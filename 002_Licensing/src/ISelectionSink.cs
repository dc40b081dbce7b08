/*
 * Sends a sequence of query result items.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface ISelectionSink
    {
        void SendItems(System.Collections.Generic.IEnumerable<s4sy.IQueryResult> items);
    }
}
