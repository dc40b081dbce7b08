/*
 * Creates image info from record data.
 */
namespace Licensing
{
    internal interface IKeyLookupByRecord
    {
        Licensing.IImageInfo Create(Licensing.IRecordData record);
    }
}
