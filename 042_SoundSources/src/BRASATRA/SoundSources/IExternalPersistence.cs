namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The state that a sound source plug-in keeps in the host's project file.
  /// </summary>
  public interface IExternalPersistence
  {
    /// <summary>
    /// Gets the plug-in's state to be saved.
    /// </summary>
    byte[] GetState();

    /// <summary>
    /// Restores the plug-in's state from a loaded project.
    /// </summary>
    void SetState(byte[] state);
  }
}
