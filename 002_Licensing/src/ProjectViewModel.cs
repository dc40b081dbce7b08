namespace Licensing
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Reads a line array's project state for a snapshot copy: position and aim, height limits,
    /// boxes with their gains, splay angles and filters, import, network and pinpoints.
    /// </summary>
    internal class ProjectViewModel : ISnapshot
    {
        private readonly IEditableSoundSource source;

        public ProjectViewModel(IEditableSoundSource source)
        {
            this.source = source;
        }

        public double X => source.End.X;

        public double Y => source.End.Y;

        public double OriginZ => source.End.Z;

        public double Horizontal => source.Start.Horizontal.Degrees;

        public double Tilt => source.Start.Vertical.Degrees;

        public ScaleLimits HeightLimits => source.Layer;

        public IPatchSegment Frame => source.Track.Current;

        public int BoxCount => source.Track.Index;

        public IList<IPatchItem> Boxes => source.Track.Items.Select(box => box.Output).ToList();

        public IList<double> Gains => source.Track.Items.Select(box => box.Level).ToList();

        public bool GainGroupEnabled => source.Track.IsLocked;

        public int GainGroupSize => source.Track.Count;

        public IList<double> SplayAngles => source.Track.Segments.Select(connector => connector.Position.Value).ToList();

        public IList<SpeakerElement> Filters => source.Track.Items.ToList();

        public EventRunner.Optional<eaba.Preset> Selection => source.Sequence;

        // Every source's network is built as a SoundSourceNetworkModel (SoundSourceBase).
        public SoundSourceNetworkModel Settings => (SoundSourceNetworkModel)source.Session;

        public ISettingsSource2 Layout => new ChannelInfo(source.Track.Direction, source.Track.Channel, source.Track.Level);
    }
}
