using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// Where the signal of one input of an element goes: the element's outputs it feeds.
    /// </summary>
    public class SignalRouting
    {
        public SignalRouting(IList<psbe> targets)
        {
            Targets = targets;
        }

        public IList<psbe> Targets { get; }
    }
}
