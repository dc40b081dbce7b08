/*
 * Batch writer of document sequences with a settable page index and page count.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IPagedBatch : IBatchWriter<IEnumerable<IDocument>>
    {
        int PageIndex { get; set; }
        int PageCount { get; set; }
    }
}
