/*
 * Entry point returning providers and helpers rather than plain data: Count, TagNames, Find and
 * Lookup return IProvider objects, so each value comes from a later Get call. Find searches by key
 * and Lookup by path, each limited to the given fields; Index, StartBatch and Query take optional
 * tags, filter and fields.
 */
using System;
using System.Collections.Generic;

namespace Documents
{
    public interface IRepository
    {
        IProvider<int> Count();
        IDocumentLibrary Library();
        IPagedBatch Batches();
        ITagCatalog Catalog();
        IPagedSource PagedSource();
        IProvider<IEnumerable<string>> TagNames();
        IProvider<IEnumerable<IDocument>> Find(string key, IEnumerable<string> fields);
        IProvider<IEnumerable<IDocument>> Lookup(string path, IEnumerable<string> fields);
        IDocumentQuery OpenDocument(string key);
        IDocumentIndex Index(IEnumerable<string> tags = null);
        IBatchOperation StartBatch(string name, int size, IDictionary<string, string> data, string filter = "", IEnumerable<string> fields = null);
        IQuery Query(IDictionary<string, string> data, string filter = "", IEnumerable<string> fields = null);
    }
}
