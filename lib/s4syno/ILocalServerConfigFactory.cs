namespace s4syno
{
    /// <summary>
    /// Describes where the local database service's program and data stand.
    /// </summary>
    public interface ILocalServerConfigFactory
    {
        LocalServerConfig Create(string directoryPath, string fileName, string appDataPath);
    }
}
