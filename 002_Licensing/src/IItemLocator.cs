/*
 * Creates sound source data from a source group.
 */
namespace Licensing
{
    internal interface IItemLocator
    {
        SoundSourceData Create(ISourceGroup group);
    }
}
