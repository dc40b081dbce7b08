using System.Collections.Generic;

namespace s4vd
{
    /// <summary>
    /// One DSP instance of a configuration: its type, label and id, and the settings of each channel.
    /// </summary>
    public class ChannelInfo
    {
        private readonly IList<ChannelParameters> channels;

        public ChannelInfo(DspInfo schema, string label, long id, IList<ChannelParameters> channels)
        {
            Schema = schema;
            Label = label;
            Id = id;
            this.channels = channels;
        }

        public DspInfo Schema { get; }

        public string Label { get; }

        public long Id { get; }

        public int ChannelCount => channels.Count;

        public ChannelParameters getChannel(int index)
        {
            return channels[index];
        }
    }
}
