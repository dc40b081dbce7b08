/*
 * Reports whether the data is modified, and accepts plugin data under a string key.
 */
namespace Licensing
{
    public interface IPersistable
    {
        bool Modified { get; }
        void AddPluginData(string key, BRASATRA.Plugin.Persistence.IPersistentData data);
    }
}
