/*
 * Turns a group into sound source data from its bounds and route; the group must be an
 * ISoundSourceItem.
 */
namespace Licensing
{
    internal class RenderFactory : IItemLocator
    {
        public SoundSourceData Create(ISourceGroup group)
        {
            var obj = (ISoundSourceItem)group;
            return new SoundSourceData(obj.Bounds, obj.Route);
        }
    }
}
