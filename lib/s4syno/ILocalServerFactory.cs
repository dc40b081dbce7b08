namespace s4syno
{
    /// <summary>
    /// Connects to the local database service that a configuration describes.
    /// </summary>
    public interface ILocalServerFactory
    {
        s4sy.ILocalServer Create(LocalServerConfig config);
    }
}
