using System;
using System.Collections.Generic;

namespace BRASATRA.Plugin.VirtualDSP.OutputFilters
{
    /// <summary>
    /// The virtual DSP's output channels; read ChannelInfos again after ChannelInfosChanged.
    /// </summary>
    public interface IOutputChannelsAccess
    {
        IReadOnlyList<IChannel> ChannelInfos { get; }
        event Action ChannelInfosChanged;
    }
}
