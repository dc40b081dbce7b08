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

        public ObjectExtent Parameters { get; } = new ObjectExtent();

        public byte[] Data { get; set; }

        public event Action Finished;
    }
}
