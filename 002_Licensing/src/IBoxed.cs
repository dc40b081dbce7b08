/*
 * Returned by IResolverFactory.CreateProgressBar; exposes its view only as an untyped object.
 */
namespace Licensing
{
    internal interface IBoxed
    {
        object ProgressView { get; }
    }
}
