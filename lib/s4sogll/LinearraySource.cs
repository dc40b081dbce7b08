using System;
using S4.Core.Data.Objects;

namespace s4sogll
{
    /// <summary>
    /// The loudspeaker project of a line array, read from its GLL file (Data): its elements, placements
    /// and definitions stand in Parameters, what it is made of in Definition.
    /// </summary>
    public class LinearraySource : Channel
    {
        public LinearraySource(byte[] data)
        {
            Data = data;
            Definition = new ProjectDefinition(this);
        }

        public ProjectDefinition Definition { get; }

        /// <summary>
        /// A project of its own on a copy of the file, with copies of the placement and elements.
        /// </summary>
        public Channel Clone()
        {
            return Definition.CopyTo(new LinearraySource((byte[])Data.Clone()));
        }

        public ObjectExtent Parameters { get; } = new ObjectExtent();

        public byte[] Data { get; set; }

        public event Action Finished;
    }
}
