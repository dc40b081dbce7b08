/*
 * Exported factory that gives a sub-array the same segment-based message handling as other legacy
 * sources, through a new LegacySoundSourceMessages.
 */
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SubArrayMessagesFactory : IBuilderE
    {
        public IDisposableSource CreateSubArrayMessages(BoxArrayModel subArray, IPanelModel soundSource)
        {
            return new LegacySoundSourceMessages(subArray);
        }
    }
}
