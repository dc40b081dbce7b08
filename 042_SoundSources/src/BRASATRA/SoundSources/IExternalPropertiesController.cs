namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The properties panel of a sound source plug-in, which the host shows in its property dock.
  /// </summary>
  public interface IExternalPropertiesController
  {
    /// <summary>
    /// The panel as a Windows Forms control.
    /// </summary>
    object WinFormsGui { get; }
  }
}
