using System.Collections.Generic;
using System.Linq;

namespace s4sogll
{
    /// <summary>
    /// The GLL definition of a line array, as the system definition holds it; each source built from it is a
    /// project of its own on the same file bytes, holding the elements of the system's first frame (hung by one
    /// rigging point at its top) or else one of its first box type.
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

        /// <summary>
        /// The definitions of the system's box types, by key; empty when built from bare file bytes.
        /// </summary>
        public IDictionary<string, ElementDefinition> BoxTypes => Definition == null ? new Dictionary<string, ElementDefinition>()
            : Definition.Content.ArrayTypes.ToDictionary(boxType => boxType.Name, boxType => ElementDefinition.FromBoxType(boxType, Definition.Content));

        public LinearraySource CreateSource()
        {
            var source = new LinearraySource((byte[])data.Clone());
            if (Definition == null)
                return source;
            eaba.ItemEntry frame = Definition.Content.Frames.Count == 0 ? null : Definition.Content.Frames[0];
            ProjectDefinition.Fill(source, Definition, frame != null ? frame.DefaultBoxes : Definition.Content.ArrayTypes.Select(boxType => boxType.Name).Take(1));
            if (frame != null)
            {
                source.Definition.Layout.Rigging.Frame = new RiggingFrame(frame.Name, new eaba.Mesh(), new[] { new RiggingPoint(new s3.Point3D()) }, new s3.Point3D()) { Description = frame.Title };
                source.Parameters.Add(new ArraySource(frame.Name) { FrameTypeDefinition = source.Definition.Layout.Rigging.Frame });
            }
            return source;
        }
    }
}
