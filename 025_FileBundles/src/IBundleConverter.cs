/*
 * Contract for turning a query result into a file bundle.
 */
namespace FileBundles
{
    public interface IBundleConverter
    {
        IFileBundle ToFileBundle(s4sy.IQueryResult item);
    }
}
