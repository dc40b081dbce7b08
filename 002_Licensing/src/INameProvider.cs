namespace Licensing
{
    internal interface INameProvider
    {
        string MetadataKey { get; }
        /// <summary>
        /// Reads the metadata entry for the key from a licence.
        /// </summary>
        s4fs.SpecEntry GetMetadataEntry(eaba.License license);
    }
}
