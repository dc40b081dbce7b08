namespace s4sogll
{
    /// <summary>
    /// The element profile of a line-array snapshot (ISnapshot.Profile), handed on whole with the
    /// element count and the element list to ISnapshotWriter.AssignSoundSources; 002 calls none of
    /// its members.
    /// </summary>
    public class psbd
    {
    }
}
