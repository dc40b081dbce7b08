/*
 * Extends IProvider with a settable Destination and string operations to append, replace, insert
 * and move, plus appending many catalogs at once.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IBatchWriter<out results> : IProvider<results>
    {
        string Destination { get; set; }
        void Append(string msg);
        void Replace(string msg, string catalog);
        void Insert(string msg, string catalog);
        void AppendAll(IEnumerable<string> catalogv);
        void Move(string msg, string catalog);
    }
}
