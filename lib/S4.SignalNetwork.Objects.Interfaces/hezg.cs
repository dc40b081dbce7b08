using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The channel factory: one channel holding all the given routes.
    /// </summary>
    public class hezg : hezn
    {
        public hezm qrdc(IEnumerable<ILevelRoute> routes, string label)
        {
            return new hezm(routes, label);
        }
    }
}
