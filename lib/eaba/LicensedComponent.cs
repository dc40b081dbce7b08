using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// A component that a GLL system's licence data lists: its name, its version and the licence levels it is
    /// licensed at.
    /// </summary>
    public class LicensedComponent : uupg
    {
        public LicensedComponent(string name, string version, IList<LicenseFlags.LicenseLevel> levels)
        {
            Name = name;
            Version = version;
            Levels = levels;
        }

        public string Version { get; }

        public IList<LicenseFlags.LicenseLevel> Levels { get; }
    }
}
