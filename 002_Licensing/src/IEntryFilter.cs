/*
 * Tells whether a data type descriptor is an unsupported Gll entry.
 */
namespace Licensing
{
    internal interface IEntryFilter
    {
        bool IsUnsupportedGll(s4sy.DataTypeDescriptor descriptor);
    }
}
