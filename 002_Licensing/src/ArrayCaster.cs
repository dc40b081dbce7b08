/*
 * Turns a panel model into a source group by casting its Tag object.
 */
namespace Licensing
{
    class ArrayCaster : ISourceGroupFactory
    {
        public ISourceGroup CreateGroup(IPanelModel subArray)
        {
            return (ISourceGroup)subArray.Tag;
        }
    }
}
