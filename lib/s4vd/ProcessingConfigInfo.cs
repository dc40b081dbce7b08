using System.Collections.Generic;

namespace s4vd
{
    /// <summary>
    /// A group of DSP instances to configure, with their channel settings.
    /// </summary>
    public class ProcessingConfigInfo
    {
        public ProcessingConfigInfo(string groupName, long channelNumber, IList<ChannelInfo> dsps)
        {
            GroupName = groupName;
            ChannelNumber = channelNumber;
            DSPs = dsps;
        }

        public string GroupName { get; }

        public long ChannelNumber { get; }

        public IList<ChannelInfo> DSPs { get; }
    }
}
