using BRASATRA.SoundSources.DllInterfaceTypes;

namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The user-interface parts of the older plug-in interface set that a plug-in instance still offers:
  /// its automatic-splay request and its height-limit editor.
  /// </summary>
  public interface ILegacyExternalGui
  {
    IAutoSplay AutoSplay { get; }

    IHeightLimitEditor HeightLimitEditor { get; }
  }
}
