/*
 * Builds a disposable source of sorted messages from another disposable message source.
 */
namespace Licensing
{
    internal interface IBuilderA
    {
        Licensing.IDisposableSource CreateSortedMessages(Licensing.IDisposableSource messages);
    }
}
