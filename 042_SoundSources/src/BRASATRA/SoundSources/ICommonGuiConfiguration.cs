using System;

namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The host's display settings as a sound source plug-in sees them (handed in through InjectModel).
  /// </summary>
  public interface ICommonGuiConfiguration
  {
    /// <summary>
    /// The unit system the host shows lengths in.
    /// </summary>
    UnitSystem ActiveUnitSystem { get; set; }

    /// <summary>
    /// Raised when the host changes the unit system.
    /// </summary>
    event Action ActiveUnitSystemChanged;
  }
}
