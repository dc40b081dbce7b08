/*
 * Creates a progress bar, returned as an IBoxed, for a meter source.
 */
namespace Licensing
{
    internal interface IResolverFactory
    {
        Licensing.IBoxed CreateProgressBar(Licensing.IMeterSource meter);
    }
}
