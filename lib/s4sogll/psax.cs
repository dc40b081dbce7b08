namespace s4sogll
{
    /// <summary>
    /// One element of a line-array snapshot's list (ISnapshot.SoundSourceIds), handed on whole to
    /// ISnapshotWriter.AssignSoundSources; 002 calls none of its members.
    /// </summary>
    public class psax
    {
    }
}
