/*
 * Descriptors for the supported data types; BundleConverter matches a query result against these
 * by name and version only, and the empty third value plays no part in that match.
 */
namespace FileBundles
{
    public static class KnownDataTypes
    {
        public static readonly s4sy.DataTypeDescriptor Gll = new s4sy.DataTypeDescriptor("GLL", "1.0", string.Empty);
        public static readonly s4sy.DataTypeDescriptor Dll = new s4sy.DataTypeDescriptor("DLL", "1.0", string.Empty);
        public static readonly s4sy.DataTypeDescriptor Spk = new s4sy.DataTypeDescriptor("SPK", "1.0", string.Empty);
    }
}
