namespace BRASATRA.Plugin
{
    /// <summary>
    /// Module kinds named in PluginModuleIdAttribute; each matches one IPluginInstance call kind.
    /// </summary>
    public enum PluginInstanceModuleType
    {
        ModelAccess,
        ExternalModel,
        Operation,
        ExternalGui,
        ExternalController
    }

}
