using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// The channels one FIR file holds: one label per channel, in file order ("Channel 5", ...).
    /// </summary>
    internal class ChannelRange
    {
        public List<string> Labels = new List<string>();
    }
}
