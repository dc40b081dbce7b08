using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// The box-count limits of a GLL line-array system, found by frame and kind.
    /// </summary>
    public class ElementEntryList : ReadOnlyItemList<ElementEntry>
    {
        public ElementEntryList(IEnumerable<ElementEntry> items)
            : base(items)
        {
        }

        /// <summary>
        /// The index of the frame's limit of that kind, or -1.
        /// </summary>
        public int IndexOf(string frameName, ElementEntry.LimitKind kind)
        {
            for (int index = 0; index < Count; index++)
            {
                if (this[index].Name == frameName && this[index].Kind == kind)
                    return index;
            }
            return -1;
        }
    }
}
