namespace DspConfiguration
{
    using BRASATRA.VirtualDSP.ServerDiscovery;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Source of the active driver applications.
    /// </summary>
    public interface IDriverApplicationSource
    {
        /// <summary>
        /// Discovered driver applications.
        /// </summary>
        IEnumerable<DriverApplication> Applications { get; }

        /// <summary>
        /// Fires when there is a change to the available applications.
        /// </summary>
        event Action<IEnumerable<DriverApplication>> ApplicationsChanged;
    }
}
