namespace BRASATRA.Sync.UI.Interfaces
{
    /// <summary>
    /// A plug-in that a library item's system definition needs, as its panel lists it.
    /// </summary>
    public interface IPluginMetadata
    {
        string DefaultName { get; }

        string Version { get; }
    }
}
