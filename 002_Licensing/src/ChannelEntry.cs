using System.Collections.Generic;
using Signals;

namespace Licensing
{
    /// <summary>
    /// One cabinet of a QFlex export: its name, description, steering settings and, where given,
    /// its FIR filters (null for none).
    /// </summary>
    internal class ChannelEntry
    {
        public ChannelEntry(string name, string description, ChannelInfo settings, IEnumerable<ChannelData> filters)
        {
            Name = name;
            Description = description;
            Settings = settings;
            Filters = filters;
        }

        public string Name { get; }

        public string Description { get; }

        public ChannelInfo Settings { get; }

        public IEnumerable<ChannelData> Filters { get; }
    }
}
