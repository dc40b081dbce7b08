namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a single loudspeaker, as the system definition holds it; each source built from it is a
    /// project of its own on the same file bytes.
    /// </summary>
    public class EngineHandle
    {
        private readonly byte[] data;

        public EngineHandle(byte[] data)
        {
            this.data = data;
        }

        public EngineHandle(eaba.License definition)
            : this(definition.Data)
        {
            Definition = definition;
        }

        /// <summary>
        /// The system definition it was built from; null when built from bare file bytes.
        /// </summary>
        public eaba.License Definition { get; }

        public LoudspeakerSource CreateSource()
        {
            return new LoudspeakerSource((byte[])data.Clone());
        }
    }
}
