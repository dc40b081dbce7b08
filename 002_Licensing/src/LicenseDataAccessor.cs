using eaba;

namespace Licensing
{
    /// <summary>
    /// Reads license fields directly, so apart from HasLicenseData every method dereferences LicenseData
    /// without a null check.
    /// </summary>
    internal class LicenseDataAccessor : IPathResolver
    {
        public int GetComponentCount( License license )
        {   
            return license.LicenseData.Components.Count;
        }

        public string GetComponentName( License license, int index )
        {
            return license.LicenseData.Components[ index ].Name;
        }

        public string GetComponentVersion( License license, int index )
        {
            return license.LicenseData.Components[ index ].Version;
        }

        public bool CheckLicense( License license, LicenseFlags.LicenseLevel level, string componentName, string componentVersion )
        {
            return license.LicenseData.IsLicensed( level
                                    , componentName
                                    , componentVersion             );
        }

        public bool IsLicenseFlagSet( License license )
        {
            return license.IsAuthorized;
        }

        public bool HasLicenseData( License license )
        {
            // True only when LicenseData is present; the other accessors rely on it.
            return license.LicenseData != null;
        }
    }
}
