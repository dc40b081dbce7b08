/*
 * License queries: reads component names and versions by index, with GetComponentCount giving the
 * count; checks a license against a level, a product and a version; and tests two further license
 * states.
 */
namespace Licensing
{
    internal interface IPathResolver
    {
        int GetComponentCount(eaba.License license);
        string GetComponentName(eaba.License license, int index);
        string GetComponentVersion(eaba.License license, int index);
        bool CheckLicense(eaba.License license, eaba.LicenseFlags.LicenseLevel level, string product, string version);
        bool IsLicenseFlagSet(eaba.License license);
        bool HasLicenseData(eaba.License license);
    }
}
