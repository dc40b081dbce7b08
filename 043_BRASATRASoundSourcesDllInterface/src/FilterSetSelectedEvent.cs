/*
 * Handler signature for IOptimizer.FilterSetSelected, passing a ulong id, the same type as
 * SelectedSet.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void FilterSetSelectedEvent(ulong id);
}
