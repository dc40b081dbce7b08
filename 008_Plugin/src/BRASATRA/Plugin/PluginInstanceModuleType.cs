namespace BRASATRA.Plugin
{
    /// <summary>
    /// Module kinds named in PluginModuleIdAttribute; the first five match the IPluginInstance call
    /// kinds, the rest are the kinds the host's module handlers and contracts report.
    /// </summary>
    public enum PluginInstanceModuleType
    {
        ModelAccess,
        ExternalModel,
        Operation,
        ExternalGui,
        ExternalController,
        Data,
        Editor,
        Additional,
        Default,
        Business,
        Persistence,
        GoberoMaster,
        SecondaryProperties,
        SoundSource
    }

}
