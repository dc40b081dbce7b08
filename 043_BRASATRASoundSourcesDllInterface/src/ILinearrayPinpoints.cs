/*
 * Pin point contract: a mode plus two integer indices in one tuple, with separate events for index
 * changes and mode changes.
 */
using System;

namespace BRASATRA.SoundSources.DllInterfaceTypes
{
  public interface ILinearrayPinPoints
  {
    Tuple<PinPointMode, int, int> PinPointModusAndIndicees { get; set; }

    event PinPointsChangedEvent PinPointsChanged;
    event PinPointModeChangedEvent PinPointModeChanged;
  }
}
