using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The channel factory: one channel holding all the given routes.
    /// </summary>
    public class ChannelFactory : IChannelFactory
    {
        public SourceChannel Create(IEnumerable<ILevelRoute> routes, string label)
        {
            return new SourceChannel(routes, label);
        }
    }
}
