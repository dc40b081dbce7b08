using System;

namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The loudspeaker configuration of a sound source plug-in, as ASCII XGLC text.
  /// </summary>
  public interface IExternalGll
  {
    /// <summary>
    /// Gets the plug-in's current configuration.
    /// </summary>
    byte[] GetAsciiXglc();

    /// <summary>
    /// Hands the plug-in a configuration that the host changed.
    /// </summary>
    void SetAsciiXglc(byte[] xglc);

    /// <summary>
    /// Raised when the plug-in changed its configuration.
    /// </summary>
    event Action XglcChanged;
  }
}
