namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a cluster, as the system definition holds it; each source built from it is a
    /// project of its own on the system's file bytes.
    /// </summary>
    public class ClusterBlock
    {
        private readonly byte[] data;

        public ClusterBlock(eaba.License definition)
        {
            Definition = definition;
            data = definition.Data;
        }

        public eaba.License Definition { get; }

        public ClusterSource CreateSource()
        {
            return new ClusterSource((byte[])data.Clone());
        }
    }
}
