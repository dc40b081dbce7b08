/*
 * Describes a document's read-only data: creation time, title, root Entity, contact, references,
 * author, keywords, metadata map and page images. Only Notes is settable. Attach takes a directory
 * path, and Translate maps two strings to one.
 */
using System;
using System.Collections.Generic;
using s4lo;

namespace Documents
{
    public interface IDocument
    {
        DateTime Created { get; }
        string Title { get; }
        Entity Root { get; }
        IContact Contact { get; }
        IEnumerable<IReference> References { get; }
        string Author { get; }
        string Identifier { get; }
        string Subject { get; }
        IEnumerable<string> Keywords { get; }
        string Language { get; }
        string Category { get; }
        IDictionary<string, string> Metadata { get; }
        IEnumerable<IPageImage> Pages { get; }
        string Notes { get; set; }

        void Attach(string rootdir);
        string Translate(string source, string sub);
    }
}
