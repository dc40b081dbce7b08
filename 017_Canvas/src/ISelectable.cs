/*
 * Highlights an entry by integer index and lists its string labels.
 */
using System.Collections.Generic;

namespace Canvas
{
    public interface ISelectable
    {
        void Highlight(int index);
        System.Collections.Generic.IEnumerable<string> Labels { get; }
    }
}
