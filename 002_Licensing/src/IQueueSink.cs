/*
 * Exports query result items to folders.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IQueueSink
    {
        void ExportToFolders(System.Collections.Generic.IEnumerable<s4sy.IQueryResult> items);
    }
}
