/*
 * Single operation that removes empty databases.
 */
namespace Licensing
{
    internal interface IFlushable
    {
        void RemoveEmptyDatabases();
    }
}
