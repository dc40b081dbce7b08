/*
 * Extends IItemCollection with lookup by name and an INamedElement indexer that hides the
 * inherited one.
 */
namespace s3
{
    public interface INamedCollection : IItemCollection
    {

        int IndexOfName(string name);

        [System.Runtime.CompilerServices.IndexerName("Item")]
        INamedElement this[int iIndex]
        {
            get;
            set;
        }
    }
}
