/*
 * Pin point modes with implicit values; None is zero, so a default tuple item reads None, and
 * reordering members shifts every later value.
 */
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public enum PinPointMode
  {
    None,
    UseSinglePinpoint,
    UseTwoPinpoints,
    ShowBestPinpoint,
    BeamSteerNone,
    RealTimeSteering,
    CtrlDelayLevJitter_IndividualCenterToRotateCenter,
    CtrlDelayLevJitter_RotateCenterToCenter,
    CtrlDelayLevJitter_IndividualCenterToCenter
  }
}
