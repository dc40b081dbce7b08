using System.Collections.Generic;
using System.Linq;

namespace eaba
{
    /// <summary>
    /// The licence data a GLL system carries: the licence levels it holds and its components with theirs.
    /// </summary>
    public class LicenseData
    {
        public LicenseData(IList<LicenseFlags.LicenseLevel> levels, ReadOnlyItemList<LicensedComponent> components)
        {
            Levels = levels;
            Components = components;
        }

        public IList<LicenseFlags.LicenseLevel> Levels { get; }

        public ReadOnlyItemList<LicensedComponent> Components { get; }

        /// <summary>
        /// True when a component of that name and version is listed as licensed at that level.
        /// </summary>
        public bool IsLicensed(LicenseFlags.LicenseLevel level, string name, string version)
        {
            return Components.Any(component => component.Name == name && component.Version == version && component.Levels.Contains(level));
        }
    }
}
