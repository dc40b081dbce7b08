/*
 * Parameterless handler signature for the AutoSplayRequested event declared in IAutoSplay.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void AutoSplayRequestedEvent();
}
