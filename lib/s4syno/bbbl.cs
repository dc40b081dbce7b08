namespace s4syno
{
    /// <summary>
    /// Starts or reaches the local database service that the configuration names.
    /// </summary>
    public class bbbl : ILocalServerFactory
    {
        public s4sy.ILocalServer uclg(LocalServerConfig config)
        {
            return new LocalServer(config);
        }
    }
}
