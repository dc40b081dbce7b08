namespace s4sy
{
    /// <summary>
    /// The kind of data an item of the library holds: a name and a version (for instance "GLL" 1.0).
    /// </summary>
    public class DataTypeDescriptor
    {
        public DataTypeDescriptor(string name, string version, string description)
        {
            Name = name;
            Version = version;
            Description = description;
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The version.
        /// </summary>
        public string Version { get; }

        public string Description { get; }
    }
}
