/*
 * Parameterless handler signature for the IHeightLimitEditor.SpawnInternalHeightLimitEditor event.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void SpawnInternalHeightLimitEditorEvent();
}
