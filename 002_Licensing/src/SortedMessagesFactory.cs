/*
 * Exported factory that wraps any message source in a new SeverityOrderedMessages, which then owns
 * that source.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SortedMessagesFactory : IBuilderA
    {
        public IDisposableSource CreateSortedMessages(IDisposableSource unorderedMessages)
        {
            return new SeverityOrderedMessages(unorderedMessages);
        }
    }
}
