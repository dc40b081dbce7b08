/*
 * Handler signature for ILinearrayPinPoints.PinPointModeChanged, passing the newly chosen mode.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void PinPointModeChangedEvent(PinPointMode newPinPointMode);
}
