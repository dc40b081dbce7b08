using System.Collections.Generic;

namespace s4dtg
{
    /// <summary>
    /// A view's context menu (022 calls it MenuTree, 002 CellBrush): its top-level entries.
    /// </summary>
    public interface ChangeLogBase
    {
        ICollection<IChange> Items { get; }
    }
}
