namespace Licensing
{
    internal interface IPathResolver
    {
        /// <summary>
        /// Components are read by index from 0 up to GetComponentCount minus one.
        /// </summary>
        int GetComponentCount(License license);
        string GetComponentName(License license, int index);
        string GetComponentVersion(License license, int index);
        /// <summary>
        /// Checks a licence against a level, product and version.
        /// </summary>
        bool CheckLicense(License license, eaba.LicenseFlags.LicenseLevel level, string product, string version);
        bool IsLicenseFlagSet(License license);
        bool HasLicenseData(License license);
    }
}
