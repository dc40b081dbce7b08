namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a line array, as the system definition holds it; each source built from it is a
    /// project of its own on the same file bytes.
    /// </summary>
    public class LinearrayBlock
    {
        private readonly byte[] data;

        public LinearrayBlock(byte[] data)
        {
            this.data = data;
        }

        public LinearrayBlock(eaba.License definition)
            : this(definition.Data)
        {
            Definition = definition;
        }

        /// <summary>
        /// The system definition it was built from; null when built from bare file bytes.
        /// </summary>
        public eaba.License Definition { get; }

        public LinearraySource CreateSource()
        {
            return new LinearraySource((byte[])data.Clone());
        }
    }
}
