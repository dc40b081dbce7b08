namespace BRASATRA.SoundSources
{

  /// <summary>
  /// The host's undo stack as a sound source plug-in sees it (handed in through InjectModel).
  /// </summary>
  public interface IUndoStack
  {
    /// <summary>
    /// Records the project's current state as a step that can be undone.
    /// </summary>
    void CreateCheckpoint();
  }
}
