namespace eaba
{
    /// <summary>
    /// A loudspeaker model of a GLL system as a source's snapshot gives it, with the frequency range it covers (Hz);
    /// MainForm unites the ranges of the project's speakers for the frequency axes. No source snapshot is one yet, so
    /// the axes take the full range.
    /// </summary>
    public class SpeakerModel
    {
        private readonly double lowerFrequency;
        private readonly double upperFrequency;

        public SpeakerModel(double lowerFrequency, double upperFrequency)
        {
            this.lowerFrequency = lowerFrequency;
            this.upperFrequency = upperFrequency;
        }

        public s3.Interval GetFrequencyRange()
        {
            return new s3.Interval(lowerFrequency, upperFrequency);
        }
    }
}
