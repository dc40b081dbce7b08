using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a cluster, as the system definition holds it; each source built from it is a
    /// project of its own on the system's file bytes, holding one element of each of the system's box types.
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
            var source = new ClusterSource((byte[])data.Clone());
            ProjectDefinition.Fill(source, Definition, Definition.Content.ArrayTypes.Select(boxType => boxType.Name));
            return source;
        }
    }
}
