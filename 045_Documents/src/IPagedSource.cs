/*
 * Provider of document sequences with a settable integer Limit.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IPagedSource : IProvider<IEnumerable<IDocument>>
    {
        int Limit { get; set; }
    }
}
