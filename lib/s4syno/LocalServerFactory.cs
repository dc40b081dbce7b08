namespace s4syno
{
    /// <summary>
    /// Starts or reaches the local database service that the configuration names.
    /// </summary>
    public class LocalServerFactory : ILocalServerFactory
    {
        public s4sy.ILocalServer Create(LocalServerConfig config)
        {
            return new LocalServer(config);
        }
    }
}
