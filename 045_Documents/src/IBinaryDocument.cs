/*
 * Exposes content bytes, name, hash and url, and writes from an IDocument.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IBinaryDocument
    {
        IEnumerable<byte> Content { get; }
        string Name { get; }
        string Hash { get; }
        string Url { get; }
        void Write(IDocument sample);
    }
}
