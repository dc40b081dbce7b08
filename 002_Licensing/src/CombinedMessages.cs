/*
 * Merges the issues of several message providers into one sorted list and re-merges whenever any
 * provider or the unit system reports a change. Changed is raised only when the merged sequence
 * differs from the previous one, compared element by element with ValidationIssue's default
 * equality. The providers are owned: disposing this object unsubscribes from them and disposes
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Measurement;
using Geometry;

namespace Licensing
{
    internal class CombinedMessages : IDisposableSource, IDisposable
    {
        private readonly IUnitManager _unitSystem;
        private readonly IDisposableSource[] _messageProviders;

        public CombinedMessages(IEnumerable<IDisposableSource> messageProviders, IUnitManager unitSystem)
        {
            ArgumentGuard.ThrowIfNullNamed(messageProviders, nameof(messageProviders));
            ArgumentGuard.ThrowIfNullNamed(unitSystem, nameof(unitSystem));

            _unitSystem = unitSystem;
            // The providers are copied once, so a later change to the passed sequence adds or
            // removes nothing.
            _messageProviders = messageProviders.ToArray();

            // Items must be non-null before the first UpdateMessages, because SequenceEqual throws
            // on a null second sequence.
            Items = new ValidationIssue[0];
            UpdateMessages();

            _unitSystem.Changed += UpdateMessages;
            foreach (IDisposableSource messagesProvider in _messageProviders)
            {
                messagesProvider.Changed += UpdateMessages;
            }
        }

        public void Dispose()
        {
            _unitSystem.Changed -= UpdateMessages;
            foreach (IDisposableSource messagesProvider in _messageProviders)
            {
                messagesProvider.Changed -= UpdateMessages;
                messagesProvider.Dispose();
            }
        }

        public IEnumerable<ValidationIssue> Items { get; private set; }

        public event Action Changed;

        private void UpdateMessages()
        {
            // Sorting is by the Severity enum value, then by message text. For example, two issues
            // of equal severity with messages "b" and "a" come out as "a", "b", whichever provider
            // they came from.
            ValidationIssue[] newMessages = _messageProviders.SelectMany(provider => provider.Items)
                .OrderBy(message => message.Severity)
                .ThenBy(message => message.Message)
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
