using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// An input configuration of a GLL box type: its name and its slots in signal order.
    /// </summary>
    public class NodeConnection : uupg
    {
        public NodeConnection(string name, IList<ConnectionSlot> slots)
        {
            Name = name;
            Slots = slots;
        }

        public IList<ConnectionSlot> Slots { get; }
    }
}
