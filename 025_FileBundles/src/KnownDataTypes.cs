namespace FileBundles
{
    /// <summary>
    /// BundleConverter matches items against these by the first two constructor values only.
    /// </summary>
    public static class KnownDataTypes
    {
        public static readonly s4sy.imkb Gll = new s4syno.ykcd("GLL", "1.0", string.Empty);
        public static readonly s4sy.imkb Dll = new s4syno.ykcd("DLL", "1.0", string.Empty);
        public static readonly s4sy.imkb Spk = new s4syno.ykcd("SPK", "1.0", string.Empty);
    }
}
