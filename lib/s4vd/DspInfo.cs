using System;
using System.Collections.Generic;

namespace s4vd
{
    /// <summary>
    /// One DSP type as a driver describes it: its channels' blocks, its outputs and its unique type name.
    /// </summary>
    public class DspInfo
    {
        public DspInfo(Guid id, int outputCount, IEnumerable<ChannelDescriptor> channels, string uniqueId, List<string> outputNames)
        {
            Id = id;
            Channels = channels;
            UniqueID = uniqueId;
            OutputNames = outputNames;
        }

        public Guid Id { get; }

        public IEnumerable<ChannelDescriptor> Channels { get; }

        public string UniqueID { get; }

        public List<string> OutputNames { get; }
    }
}
