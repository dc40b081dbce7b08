/*
 * A provider of a document sequence that also exposes a set of tags.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IDocumentIndex : IProvider<IEnumerable<IDocument>>
    {
        ISet<string> Tags { get; }
    }
}
