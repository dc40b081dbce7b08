namespace s4syno
{
    /// <summary>
    /// The product that queries the local server: the server's key and the customization's name
    /// and version.
    /// </summary>
    public interface IProductInfo
    {
        string LocalServerKey { get; }

        string CustomizationName { get; }

        string CustomizationVersion { get; }
    }
}
