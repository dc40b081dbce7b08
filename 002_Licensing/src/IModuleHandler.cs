/*
 * Tied to one plugin module type; applies a plugin registration's configuration to a sound source
 * item of type T.
 */
namespace Licensing
{
    internal interface IModuleHandler<T> where T : Licensing.ISoundSourceItem
    {
        BRASATRA.Plugin.PluginInstanceModuleType ModuleType { get; }
        void ApplyConfiguration(Licensing.PluginRegistration registration, T item);
    }
}
