namespace Licensing
{
    internal interface IEntryNamer
    {
        string ProductName { get; }
        /// <summary>
        /// Reads the licence entry for the product.
        /// </summary>
        s4fs.SpecEntry GetLicenseEntry(eaba.License license);
    }
}
