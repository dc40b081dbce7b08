/*
 * Gives a metadata key and, for each license, a metadata entry flag.
 */
namespace Licensing
{
    internal interface INameProvider
    {
        string MetadataKey { get; }
        FileBundles.ItemFlag GetMetadataEntry(eaba.License license);
    }
}
