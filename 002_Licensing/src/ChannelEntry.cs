using System.Collections.Generic;
using Signals;

namespace Licensing
{
    /// <summary>
    /// One cabinet of a QFlex export: its name, description, filter response and, where given,
    /// its FIR filters (null for none).
    /// </summary>
    internal class ChannelEntry
    {
        public ChannelEntry(string name, string description, TransferFunction response, IEnumerable<ChannelData> filters)
        {
            Name = name;
            Description = description;
            Response = response;
            Filters = filters;
        }

        public string Name { get; }

        public string Description { get; }

        public TransferFunction Response { get; }

        public IEnumerable<ChannelData> Filters { get; }
    }
}
