/*
 * Keeps one message source per project sound source, plus one source for the project's audience
 * zones, and flattens them into a single list. On ItemsAdded, it creates a source for each new
 * item. On ItemsRemoved, it unsubscribes from and disposes that item's source. After each change,
 * and whenever any held source reports Changed, it rebuilds the list. Changed is raised only when
 * the rebuilt list differs. Every held source is owned and is disposed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;

namespace Licensing
{
    internal class SoundSourceMessages : IDisposableSource, IDisposable
    {
        private readonly IObservableSeries<IPanelModel> _projectSoundSources;
        private readonly IHandleFactoryF _loudspeakerMessagesFactory;
        private readonly IBuilderF _lineArrayMessagesFactory;
        private readonly IBuilderE _subArrayMessagesFactory;
        private readonly IBuilderB _externalSoundSourceMessagesFactory;
        private readonly IDisposableSource _projectAudienceZoneMessages;
        /// <summary>
        /// Maps the exact runtime type of a sound source's Tag to the builder for its messages.
        /// Line arrays are not listed, because CreateMessages handles them by interface first.
        /// </summary>
        private readonly Dictionary<Type, Func<IPanelModel, IDisposableSource>> _messagesFactoriesByType;
        /// <summary>
        /// Each sound source appears at most once. Adding it twice throws ArgumentException, and
        /// removing one that was never added throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IPanelModel, IDisposableSource> _messagesBySoundSource = new Dictionary<IPanelModel, IDisposableSource>();

        public SoundSourceMessages(
            IObservableSeries<IPanelModel> projectSoundSources,
            IHandleFactoryF loudspeakerMessagesFactory,
            IBuilderF lineArrayMessagesFactory,
            IBuilderE subArrayMessagesFactory,
            IBuilderB externalSoundSourceMessagesFactory,
            IBuilderC projectAudienceZoneMessagesFactory)
        {
            ArgumentGuard.ThrowIfNullNamed(projectSoundSources, nameof(projectSoundSources));
            ArgumentGuard.ThrowIfNullNamed(loudspeakerMessagesFactory, nameof(loudspeakerMessagesFactory));
            ArgumentGuard.ThrowIfNullNamed(lineArrayMessagesFactory, nameof(lineArrayMessagesFactory));
            ArgumentGuard.ThrowIfNullNamed(subArrayMessagesFactory, nameof(subArrayMessagesFactory));
            ArgumentGuard.ThrowIfNullNamed(externalSoundSourceMessagesFactory, nameof(externalSoundSourceMessagesFactory));
            ArgumentGuard.ThrowIfNullNamed(projectAudienceZoneMessagesFactory, nameof(projectAudienceZoneMessagesFactory));

            _projectSoundSources = projectSoundSources;
            _loudspeakerMessagesFactory = loudspeakerMessagesFactory;
            _lineArrayMessagesFactory = lineArrayMessagesFactory;
            _subArrayMessagesFactory = subArrayMessagesFactory;
            _externalSoundSourceMessagesFactory = externalSoundSourceMessagesFactory;
            _projectAudienceZoneMessages = projectAudienceZoneMessagesFactory.CreateProjectMessages();
            _messagesFactoriesByType = new Dictionary<Type, Func<IPanelModel, IDisposableSource>>
            {
                { typeof(LoudspeakerSource), CreateLoudspeakerMessages },
                { typeof(BoxArrayModel), CreateSubArrayMessages },
                { typeof(ExternalSourceAdapter), CreateExternalSourceMessages },
            };

            // The existing sources are added before Items is set and before subscribing. No event
            // is raised for them until the first UpdateMessages.
            AddSoundSources(_projectSoundSources.Items);
            // Items must be non-null before UpdateMessages, because SequenceEqual throws on a null
            // second sequence.
            Items = new ValidationIssue[0];
            UpdateMessages();

            _projectSoundSources.ItemsAdded += OnSoundSourcesAdded;
            _projectSoundSources.ItemsRemoved += OnSoundSourcesRemoved;
            _projectAudienceZoneMessages.Changed += UpdateMessages;
        }

        public void Dispose()
        {
            _projectSoundSources.ItemsAdded -= OnSoundSourcesAdded;
            _projectSoundSources.ItemsRemoved -= OnSoundSourcesRemoved;
            _projectAudienceZoneMessages.Changed -= UpdateMessages;
            _projectAudienceZoneMessages.Dispose();

            foreach (IDisposableSource messages in _messagesBySoundSource.Values)
            {
                messages.Changed -= UpdateMessages;
                messages.Dispose();
            }

            _messagesBySoundSource.Clear();
        }

        public IEnumerable<ValidationIssue> Items { get; private set; }

        public event Action Changed;

        private IDisposableSource CreateLoudspeakerMessages(IPanelModel soundSource)
        {
            // Unlike the other builders, this one passes the panel model itself, not its Tag, cast
            // to IProvider.
            return _loudspeakerMessagesFactory.Create(soundSource as IProvider);
        }

        private IDisposableSource CreateLineArrayMessages(IPanelModel soundSource)
        {
            return _lineArrayMessagesFactory.CreateLineArrayMessages(soundSource.Tag as IEditableSoundSource);
        }

        private IDisposableSource CreateSubArrayMessages(IPanelModel soundSource)
        {
            return _subArrayMessagesFactory.CreateSubArrayMessages(soundSource.Tag as BoxArrayModel, soundSource);
        }

        private IDisposableSource CreateExternalSourceMessages(IPanelModel soundSource)
        {
            return _externalSoundSourceMessagesFactory.CreateExternalSourceMessages(soundSource.Tag as ExternalSourceAdapter);
        }

        private void OnSoundSourcesAdded(IEnumerable<IPanelModel> soundSources)
        {
            AddSoundSources(soundSources);
            UpdateMessages();
        }

        private void AddSoundSources(IEnumerable<IPanelModel> soundSources)
        {
            foreach (IPanelModel soundSource in soundSources)
            {
                IDisposableSource messages = CreateMessages(soundSource);
                messages.Changed += UpdateMessages;
                _messagesBySoundSource.Add(soundSource, messages);
            }
        }

        private IDisposableSource CreateMessages(IPanelModel soundSource)
        {
            // The interface check comes before the type lookup, so any Tag implementing
            // IEditableSoundSource gets line-array messages even if its type is also a key.
            if (soundSource.Tag is IEditableSoundSource)
            {
                return CreateLineArrayMessages(soundSource);
            }

            // The lookup is by exact type, so a subclass of a listed type, or any unlisted type,
            // throws KeyNotFoundException, and a null Tag throws on GetType.
            return _messagesFactoriesByType[soundSource.Tag.GetType()](soundSource);
        }

        private void OnSoundSourcesRemoved(IEnumerable<IPanelModel> soundSources)
        {
            RemoveSoundSources(soundSources);
            UpdateMessages();
        }

        private void RemoveSoundSources(IEnumerable<IPanelModel> soundSources)
        {
            foreach (IPanelModel soundSource in soundSources)
            {
                // The handler is removed before Dispose, so nothing the source raises while being
                // disposed reaches UpdateMessages.
                IDisposableSource messages = _messagesBySoundSource[soundSource];
                messages.Changed -= UpdateMessages;
                _messagesBySoundSource.Remove(soundSource);
                messages.Dispose();
            }
        }

        private void UpdateMessages()
        {
            // Each source's items are copied in the dictionary's enumeration order, and the
            // audience zone messages always come last.
            IEnumerable<ValidationIssue> newMessages = _messagesBySoundSource
                .SelectMany(entry => entry.Value.Items.ToArray())
                .Concat(_projectAudienceZoneMessages.Items)
                .ToArray();

            if (newMessages.SequenceEqual(Items))
            {
                return;
            }

            Items = newMessages;
            EventRaiser.Raise(Changed);
        }
    }
}
