/*
 * Indexed, countable and clearable collection of IBinarySerializable items, with the indexer
 * exposed under the name Item.
 */
namespace s3
{
    public interface IItemCollection
    {

        [System.Runtime.CompilerServices.IndexerName("Item")]
        IBinarySerializable this[int iIndex]
        {
            get;
            set;
        }

        int Count
        {
            get;
        }

        void Clear();
    }
}
