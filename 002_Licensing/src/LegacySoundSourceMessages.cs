/*
 * Turns the segments of a legacy sound source into validation issues and refreshes them on every
 * Clicked event of that source. A warning note becomes a Warning issue and any other note becomes
 * an Error issue. Each issue carries the source's Store text as its origin. Changed is raised only
 * when the new sequence differs from the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using BRASATRA.Focus.DerivedModel;

namespace Licensing
{
    /// <summary> Provides the error messages of a legacy sound source. </summary>
    internal class LegacySoundSourceMessages : IDisposableSource, IDisposable
    {
        private readonly ISoundSourceItem _legacySoundSource;

        public LegacySoundSourceMessages(ISoundSourceItem legacySoundSource)
        {
            if (legacySoundSource == null)
            {
                throw new ArgumentNullException(nameof(legacySoundSource));
            }

            _legacySoundSource = legacySoundSource;
            Items = new ValidationIssue[0];
            UpdateMessages();
            // Subscribing after the first UpdateMessages means construction itself reacts to no
            // event.
            _legacySoundSource.Clicked += LegacySoundSourceOnClicked;
        }

        public IEnumerable<ValidationIssue> Items { get; private set; }

        public event Action Changed;

        public void Dispose()
        {
            _legacySoundSource.Clicked -= LegacySoundSourceOnClicked;
        }

        private void LegacySoundSourceOnClicked(object sender, SourcePartition e)
        {
            UpdateMessages();
        }

        private void UpdateMessages()
        {
            // Segments is copied at update time, but the Select chain stays lazy. Each later
            // enumeration of Items therefore builds new FocusNote and ValidationIssue objects from
            // that copied array.
            IEnumerable<ValidationIssue> newMessages = _legacySoundSource.Segments.ToArray()
                .Select(condition => CreateSortItem(condition))
                .Select(item => CreateMessage(item));

            if (newMessages.SequenceEqual(Items))
            {
                return;
            }

            Items = newMessages;
            EventRaiser.Raise(Changed);
        }

        private FocusNote CreateSortItem(FilterCondition condition)
        {
            return new FocusNote(_legacySoundSource, condition);
        }

        private ValidationIssue CreateMessage(FocusNote item)
        {
            // For example, a note with IsWarning false becomes an Error issue with the note's
            // message and the source's Store text.
            return new ValidationIssue(item.IsWarning ? Severity.Warning : Severity.Error, item.Message, _legacySoundSource.Store.ToString());
        }
    }
}
