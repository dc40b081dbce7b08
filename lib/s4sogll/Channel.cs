using System;
using S4.Core.Data.Objects;

namespace s4sogll
{
    /// <summary>
    /// A loudspeaker project read from a GLL file (a loudspeaker, a cluster or a line array): the
    /// objects it holds, the file's bytes, what it is made of (Definition), and the signal when its calculation has finished.
    /// </summary>
    public interface Channel
    {
        ObjectExtent Parameters { get; }

        byte[] Data { get; set; }

        ProjectDefinition Definition { get; }

        Channel Clone();

        event Action Finished;
    }
}
