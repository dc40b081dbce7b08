namespace Licensing
{
    /// <summary>
    /// A box index with its angle, so boxes can be ordered by angle and picked by index.
    /// </summary>
    internal sealed class IndexAnglePair<TIndex, TAngle>
    {
        public IndexAnglePair(TIndex index, TAngle angle)
        {
            Index = index;
            Angle = angle;
        }

        public TIndex Index { get; }

        public TAngle Angle { get; }
    }
}
