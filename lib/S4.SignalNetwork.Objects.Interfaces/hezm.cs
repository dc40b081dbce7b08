using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A channel: the routes that feed it under one label. Made by <see cref="hezn.qrdc"/>.
    /// </summary>
    public class hezm
    {
        public hezm(IEnumerable<ILevelRoute> routes, string label)
        {
            Routes = new List<ILevelRoute>(routes);
            Label = label;
        }

        public IList<ILevelRoute> Routes { get; }

        public string Label { get; }
    }
}
