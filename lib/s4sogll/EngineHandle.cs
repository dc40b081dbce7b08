using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a single loudspeaker, as the system definition holds it; each source built from it is a
    /// project of its own on the same file bytes, holding one element of the system's first box type.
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
            var source = new LoudspeakerSource((byte[])data.Clone());
            if (Definition != null)
                ProjectDefinition.Fill(source, Definition, Definition.Content.ArrayTypes.Select(boxType => boxType.Name).Take(1));
            return source;
        }
    }
}
