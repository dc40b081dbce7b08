/*
 * Reads the system definition for an id from a value store, returned as an Optional record.
 */
namespace Licensing
{
    internal interface IItemCollector
    {
        s4co.Optional<Licensing.IRecordData> ReadSystemDefinition(esbb.IValueStore store, int id);
    }
}
