/*
 * Exported factory that holds the project's sound source list and the four per-type message
 * builders, plus the builder for audience zone messages. On each call it passes them all to a new
 * SoundSourceMessages, which then subscribes to the list and owns everything it creates.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SoundSourceMessagesFactory : IBuilderD
    {
        private readonly IObservableSeries<IPanelModel> _projectSoundSources;
        private readonly IHandleFactoryF _loudspeakerMessagesFactory;
        private readonly IBuilderF _lineArrayMessagesFactory;
        private readonly IBuilderE _subArrayMessagesFactory;
        private readonly IBuilderB _externalSoundSourceMessagesFactory;
        private readonly IBuilderC _projectAudienceZoneMessagesFactory;

        public SoundSourceMessagesFactory(
            IObservableSeries<IPanelModel> projectSoundSources,
            IHandleFactoryF loudspeakerMessagesFactory,
            IBuilderF lineArrayMessagesFactory,
            IBuilderE subArrayMessagesFactory,
            IBuilderB externalSoundSourceMessagesFactory,
            IBuilderC projectAudienceZoneMessagesFactory)
        {
            // The values are stored without checks. A null only surfaces when
            // CreateSoundSourceMessages runs and the SoundSourceMessages constructor rejects it.
            _projectSoundSources = projectSoundSources;
            _loudspeakerMessagesFactory = loudspeakerMessagesFactory;
            _lineArrayMessagesFactory = lineArrayMessagesFactory;
            _subArrayMessagesFactory = subArrayMessagesFactory;
            _externalSoundSourceMessagesFactory = externalSoundSourceMessagesFactory;
            _projectAudienceZoneMessagesFactory = projectAudienceZoneMessagesFactory;
        }

        public IDisposableSource CreateSoundSourceMessages()
        {
            // Each call creates its own project audience zone messages through the builder, so
            // several instances never share one.
            return new SoundSourceMessages(
                _projectSoundSources,
                _loudspeakerMessagesFactory,
                _lineArrayMessagesFactory,
                _subArrayMessagesFactory,
                _externalSoundSourceMessagesFactory,
                _projectAudienceZoneMessagesFactory);
        }
    }
}
