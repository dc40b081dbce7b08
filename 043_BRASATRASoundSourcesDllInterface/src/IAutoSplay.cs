/*
 * Contract exposing one event that signals an automatic splay request without carrying data.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface IAutoSplay
  {
    event AutoSplayRequestedEvent AutoSplayRequested;
  }
}
