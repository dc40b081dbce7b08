using System;
using System.Collections.Generic;

namespace s4fgi
{
    /// <summary>The speaker model a speaker view shows: its channels, the selected one and its parameters.</summary>
    public interface ISpeakerViewModel
    {
        IList<IChannelItem> Channels { get; }
        string SelectedName { get; set; }
        IList<IFilterParameter> Parameters { get; }
        event Action<grfa> Notified;
    }
}
