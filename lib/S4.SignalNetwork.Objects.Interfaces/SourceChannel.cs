using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A channel: the routes that feed it under one label. Made by <see cref="IChannelFactory.Create"/>.
    /// </summary>
    public class SourceChannel
    {
        public SourceChannel(IEnumerable<ILevelRoute> routes, string label)
        {
            Routes = new List<ILevelRoute>(routes);
            Label = label;
        }

        public IList<ILevelRoute> Routes { get; }

        public string Label { get; }
    }
}
