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

        public LoudspeakerSource CreateSource()
        {
            return new LoudspeakerSource((byte[])data.Clone());
        }
    }
}
