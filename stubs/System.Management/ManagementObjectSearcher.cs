// Stands in for System.Management.ManagementObjectSearcher (WMI), which Mono does not implement.
// It answers "select * from Win32_Processor" from this machine's /proc/cpuinfo: one instance per
// physical processor package, with its Name (the model name), as WMI does.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            string wmiClass = query.Substring(query.LastIndexOf(' ') + 1);
            if (!wmiClass.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Invalid class " + wmiClass);

            // /proc/cpuinfo holds one block per logical processor; blocks with the same "physical id"
            // belong to one package.
            var packages = new Dictionary<string, string>();
            string name = null, physicalId = "0";
            foreach (string line in File.ReadAllLines("/proc/cpuinfo").Concat(new[] { "" }))
            {
                int colon = line.IndexOf(':');
                string key = colon < 0 ? line.Trim() : line.Substring(0, colon).Trim();
                string value = colon < 0 ? "" : line.Substring(colon + 1).Trim();
                if (key == "model name") name = value;
                else if (key == "physical id") physicalId = value;
                else if (key == "" && name != null)
                {
                    if (!packages.ContainsKey(physicalId)) packages[physicalId] = name;
                    name = null;
                    physicalId = "0";
                }
            }
            return new ManagementObjectCollection(packages.Values.Select(n => new ManagementObject(new Dictionary<string, object> { { "Name", n } })).ToList());
        }
    }
}
