namespace s4fgi
{
    /// <summary>One bundle row of the import view (name, vendor, id, description, thumbnail, licence and compatibility flags).</summary>
    public class SystemDefinitionRow
    {
        public string fhep { get; set; }
        public string fheq { get; set; }
        public object fher { get; set; }
        public string fhes { get; set; }
        public object fhet { get; set; }
        public bool fheu { get; set; }
        public bool fhev { get; set; }
    }
}
