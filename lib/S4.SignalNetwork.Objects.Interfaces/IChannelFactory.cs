using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Makes a channel from its routes and label.
    /// </summary>
    public interface IChannelFactory
    {
        SourceChannel Create(IEnumerable<ILevelRoute> routes, string label);
    }
}
