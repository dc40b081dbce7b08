namespace s4fgi
{
    /// <summary>One bundle row of the import view (name, vendor, id, description, thumbnail, licence and compatibility flags).</summary>
    public class SystemDefinitionRow
    {
        public string BundleName { get; set; }
        public string Vendor { get; set; }
        public object BundleId { get; set; }
        public string Description { get; set; }
        public object Thumbnail { get; set; }
        public bool IsBundleCompatible { get; set; }
        public bool HasFocusCompatibilityV3 { get; set; }
    }
}
