/*
 * Builds the messages for an external sound source by wrapping a new LegacySoundSourceMessages for
 * it in whatever decorator the injected IBuilderA returns; each call creates a fresh pair.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class ExternalSourceMessagesFactory : IBuilderB
    {
        private readonly IBuilderA _sortedMessagesFactory;

        public ExternalSourceMessagesFactory(IBuilderA sortedMessagesFactory)
        {
            _sortedMessagesFactory = sortedMessagesFactory;
        }

        public IDisposableSource CreateExternalSourceMessages(ExternalSourceAdapter externalSoundSource)
        {
            return _sortedMessagesFactory.CreateSortedMessages(new LegacySoundSourceMessages(externalSoundSource));
        }
    }
}
