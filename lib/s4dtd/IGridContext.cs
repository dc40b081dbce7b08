using System;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// The keys held down in a 2-D view, as its tools see them (a VisualCollection's Context).
    /// </summary>
    public interface IGridContext
    {
        /// <summary>Whether the key is held down.</summary>
        bool shyt(KeyCode key);

        /// <summary>A key went down.</summary>
        event Action<KeyCode> yoyp;

        /// <summary>A key went up.</summary>
        event Action<KeyCode> yoyq;
    }
}
