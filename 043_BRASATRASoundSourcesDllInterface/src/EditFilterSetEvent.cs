/*
 * Handler signature for IOptimizer.EditFilterSet, passing the ulong id of a filter set.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void EditFilterSetEvent(ulong id);
}
