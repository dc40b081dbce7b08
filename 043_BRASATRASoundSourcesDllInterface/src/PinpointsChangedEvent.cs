/*
 * Handler signature for ILinearrayPinPoints.PinPointsChanged, passing new primary and secondary
 * indices.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public delegate void PinPointsChangedEvent(int newPrimaryPinPointIndex, int newSecondaryPinPointIndex);
}
