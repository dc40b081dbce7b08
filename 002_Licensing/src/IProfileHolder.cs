using System;

namespace Licensing
{
    public interface IProfileHolder
    {
        /// <summary>
        /// ViewModeChanged fires when ViewMode changes.
        /// </summary>
        s4dtg.Status ViewMode { get; set; }
        event System.Action ViewModeChanged;
    }
}
