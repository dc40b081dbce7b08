/*
 * Configures plugins for both sound sources and documents. For each target it creates an output
 * filter access through the injected provider and injects it into the registered plugin instance.
 * ModuleType reports Business for this handler.
 */
namespace Licensing
{
  using System.ComponentModel.Composition;

  using BRASATRA.Plugin;

  [Export]
  internal partial class ModuleStateAdapter : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
  {
    private readonly IOutputFilterProvider outputFilterProvider;

    [ImportingConstructor]
    public ModuleStateAdapter(IOutputFilterProvider outputFilterProvider)
    {
      this.outputFilterProvider = outputFilterProvider;
    }

    public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
    {
      this.ConfigureState(registration, soundSource);
    }

    public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
    {
      this.ConfigureState(registration, document);
    }

    /// <summary>
    /// Hands the plugin the output filters of the sound source; the target is cast to ISoundSourceItem.
    /// </summary>
    private void ConfigureState(PluginRegistration registration, object target)
    {
      // Both overloads end here. A document target is cast to ISoundSourceItem as well, so it
      // throws InvalidCastException unless it also implements that interface.
      registration.PluginInstance.InjectModel(this.outputFilterProvider.CreateOutputFilterAccess((ISoundSourceItem)target));
    }

    public PluginInstanceModuleType ModuleType
    {
      get
      {
        return PluginInstanceModuleType.Business;
      }
    }
  }
}
