/*
 * Decorates a message source so that its Items come out ordered by severity in descending order.
 * The decorator forwards the source's Changed event and disposes the source when it is itself
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;

namespace Licensing
{
    internal class SeverityOrderedMessages : IDisposableSource, IDisposable
    {
        private readonly IDisposableSource _unorderedMessages;

        public SeverityOrderedMessages(IDisposableSource unorderedMessages)
        {
            ArgumentGuard.ThrowIfNullNamed(unorderedMessages, nameof(unorderedMessages));

            _unorderedMessages = unorderedMessages;
            _unorderedMessages.Changed += _unorderedMessages_Changed;
        }

        public void Dispose()
        {
            _unorderedMessages.Dispose();
        }

        /// <summary>
        /// The list is re-sorted and copied on every read. OrderByDescending is stable, so issues
        /// of equal severity keep the order the wrapped source gave them, such as the message order
        /// set by CombinedMessages.
        /// </summary>
        public IEnumerable<ValidationIssue> Items { get { return _unorderedMessages.Items.OrderByDescending(message => message.Severity).ToArray(); } }

        public event Action Changed;

        private void _unorderedMessages_Changed()
        {
            EventRaiser.Raise(Changed);
        }
    }
}
