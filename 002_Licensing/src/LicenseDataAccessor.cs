using eaba;

namespace Licensing
{
    /// <summary>
    /// Reads license fields directly, so apart from HasLicenseData every method dereferences lwyp
    /// without a null check.
    /// </summary>
    internal class LicenseDataAccessor : IPathResolver
    {
        public int GetComponentCount( License license )
        {   
            return license.lwyp.yvoi.oemd;
        }

        public string GetComponentName( License license, int index )
        {
            return license.lwyp.yvoi[ index ].jkcr;
        }

        public string GetComponentVersion( License license, int index )
        {
            return license.lwyp.yvoi[ index ].ukwq;
        }

        public bool CheckLicense( License license, LicenseFlags.LicenseLevel level, string componentName, string componentVersion )
        {
            return license.lwyp.nvky( level
                                    , componentName
                                    , componentVersion             );
        }

        public bool IsLicenseFlagSet( License license )
        {
            return license.lwys;
        }

        public bool HasLicenseData( License license )
        {
            // True only when lwyp is present; the other accessors rely on it.
            return license.lwyp != null;
        }
    }
}
