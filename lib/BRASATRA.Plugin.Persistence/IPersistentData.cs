namespace BRASATRA.Plugin.Persistence
{
    /// <summary>
    /// A plug-in's state as bytes, which the host stores with the project and hands back on load.
    /// </summary>
    public interface IPersistentData
    {
        byte[] Data { get; set; }
    }
}
