using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// One input of a GLL loudspeaker's input configuration and the filters it can be set to, by key.
    /// </summary>
    public class InputDefinition
    {
        public InputDefinition(string name, IDictionary<string, InputFilter> filters)
            : this(name, filters, new List<OutputSlot>())
        {
        }

        public InputDefinition(string name, IDictionary<string, InputFilter> filters, IList<OutputSlot> targets)
        {
            Name = name;
            Filters = filters;
            Targets = targets;
        }

        public string Name { get; }

        public IDictionary<string, InputFilter> Filters { get; }

        /// <summary>
        /// The outputs of the element that this input feeds.
        /// </summary>
        public IList<OutputSlot> Targets { get; }
    }
}
