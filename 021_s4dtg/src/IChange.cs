using System.Collections.Generic;
using S4.Core;

namespace s4dtg
{
    /// <summary>
    /// An entry of a view's context menu (022 calls it MenuNode, 002 epgr): its key, text, and
    /// entries below it; an entry with children opens a submenu.
    /// </summary>
    public interface IChange
    {
        ObjectId Origin { get; }

        bool IsVisible { get; set; }

        bool IsLocked { get; set; }

        string Title { get; set; }

        string Caption { get; set; }

        ICollection<IChange> Children { get; }
    }
}
