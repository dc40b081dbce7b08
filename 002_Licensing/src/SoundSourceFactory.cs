/*
 * Creates shape models as AreaComparer instances tied to an audience zone, either from explicit
 * position, size, anchor and flag or by reading them from a value store under a key.
 */
namespace Licensing
{
    using Persistence2;

    internal class SoundSourceFactory : IShapeFactory
    {
        public IShapeModel Create(AudienceZone zone, string name, double x, double y, double width, double depth, Anchor anchor, bool flag)
        {
            return new AreaComparer(zone, name, x, y, width, depth, anchor, flag);
        }

        public IShapeModel Create(Persistence2.IValueStore store, string key, AudienceZone zone)
        {
            return new AreaComparer(store, key, zone);
        }
    }
}
