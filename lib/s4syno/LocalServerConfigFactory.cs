namespace s4syno
{
    /// <summary>
    /// Builds the configuration of the local database service from the paths the registry gives.
    /// </summary>
    public class LocalServerConfigFactory : ILocalServerConfigFactory
    {
        public LocalServerConfig Create(string directoryPath, string fileName, string appDataPath)
        {
            return new LocalServerConfig(directoryPath, fileName, appDataPath);
        }
    }
}
