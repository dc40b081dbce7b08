/*
 * Passes zero and a ContextMenuBehavior built from the playback control to TreeNode2, and adds
 * nothing else.
 */
namespace Licensing
{
    internal class DefaultVisual : TreeNode2, s4dtd.IGridNode
    {
        public DefaultVisual(IPlaybackControl playbackControl) : base(0, new ContextMenuBehavior(playbackControl))
        {
        }
    }
}
