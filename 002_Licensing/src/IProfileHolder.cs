/*
 * Read-write cursor-type view mode with a ViewModeChanged event.
 */
using System;

namespace Licensing
{
    public interface IProfileHolder
    {
        s4dtg.CursorType ViewMode { get; set; }
        event System.Action ViewModeChanged;
    }
}
