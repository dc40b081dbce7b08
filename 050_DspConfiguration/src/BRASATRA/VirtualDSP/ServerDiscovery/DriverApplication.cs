/*
 * Holds one discovered driver's display name, host, port, vendor and description, as parsed from a
 * driver file by DriverDiscovery.
 */
using System;

namespace BRASATRA.VirtualDSP.ServerDiscovery
{
    [Serializable]
    public class DriverApplication
    {
        public string DisplayName { get; set; }

        public int Port { get; set; }

        public string HostName { get; set; }

        public string Description { get; set; }

        public string VendorName { get; set; }
    }
}
