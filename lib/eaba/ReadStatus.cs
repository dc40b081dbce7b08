namespace eaba
{
    /// <summary>
    /// Whether BoxConfigurationReader could take a configuration file for a system.
    /// </summary>
    public enum ReadStatus
    {
        Succeeded,
        Failed
    }
}
