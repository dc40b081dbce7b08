/*
 * Configures plugins for both sound sources and documents. For each target it creates an output
 * channels access through the injected provider and injects it into the registered plugin
 * instance. ModuleType reports Business for this handler.
 */
namespace Licensing
{
  using System.ComponentModel.Composition;

  using BRASATRA.Plugin;

  [Export]
  internal partial class ModuleTypeAdapter : IModuleHandler<IEditableSoundSource>, IModuleHandler<IEditableDocument>
  {
    private readonly IOutputChannelsProvider factory;

    [ImportingConstructor]
    public ModuleTypeAdapter(IOutputChannelsProvider factory)
    {
      // A null provider fails here at construction rather than at the first configuration call.
      Validation.ArgumentGuard.ThrowIfNullNamed(factory, "factory");
      this.factory = factory;
    }

    public void ApplyConfiguration(PluginRegistration registration, IEditableSoundSource soundSource)
    {
      this.Configure(registration, soundSource);
    }

    public void ApplyConfiguration(PluginRegistration registration, IEditableDocument document)
    {
      this.Configure(registration, document);
    }

    /// <summary>
    /// Hands the plugin the output channels of the sound source; the target is cast to ISoundSourceItem.
    /// </summary>
    private void Configure(PluginRegistration registration, object target)
    {
      // Both overloads end here. A document target is cast to ISoundSourceItem as well, so it
      // throws InvalidCastException unless it also implements that interface.
      registration.PluginInstance.InjectModel(this.factory.CreateOutputChannelsAccess((ISoundSourceItem)target));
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
