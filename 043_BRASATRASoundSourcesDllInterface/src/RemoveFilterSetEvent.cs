/*
 * Handler signature for IOptimizer.RemoveFilterSet, passing the ulong id of the set.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void RemoveFilterSetEvent(ulong id);
}
