using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Keeps the gains of a sound source's playback elements in its session, as the line array
    /// does for itself, until the returned synchronizer is released.
    /// </summary>
    [Export]
    internal class GainSynchronizerFactory : IReleaserFactory
    {
        private readonly IPlaybackHandleFactory playbackHandleFactory;

        public GainSynchronizerFactory(IPlaybackHandleFactory playbackHandleFactory)
        {
            this.playbackHandleFactory = playbackHandleFactory;
        }

        public IReleaser Create(ISoundSourceItem item, IAudioProject project, IStatusSource3 status)
        {
            return new GainSynchronizer(item.Session, item.Project, status, playbackHandleFactory);
        }
    }
}
