using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// Where the signal of one input of an element goes: the element's outputs it feeds.
    /// </summary>
    public class SignalRouting
    {
        public SignalRouting(IList<OutputSlot> targets)
        {
            Targets = targets;
        }

        public IList<OutputSlot> Targets { get; }
    }
}
