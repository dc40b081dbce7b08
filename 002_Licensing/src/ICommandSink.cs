/*
 * Receives format and refresh requests, some of which carry the sender object.
 */
namespace Licensing
{
    internal interface ICommandSink
    {
        void FormatSelected(object sender, Licensing.IRenderable renderable);
        void RefreshSelected(object sender);
        void RequestRefresh();
    }
}
