/*
 * Gives a product name and, for each license, a license entry flag.
 */
namespace Licensing
{
    internal interface IEntryNamer
    {
        string ProductName { get; }
        FileBundles.ItemFlag GetLicenseEntry(eaba.License license);
    }
}
