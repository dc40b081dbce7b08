using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// One input of a GLL loudspeaker's input configuration and the filters it can be set to, by key.
    /// </summary>
    public class InputDefinition
    {
        public InputDefinition(string name, IDictionary<string, psbk> filters)
            : this(name, filters, new List<psbe>())
        {
        }

        public InputDefinition(string name, IDictionary<string, psbk> filters, IList<psbe> targets)
        {
            Name = name;
            Filters = filters;
            Targets = targets;
        }

        public string Name { get; }

        public IDictionary<string, psbk> Filters { get; }

        /// <summary>
        /// The outputs of the element that this input feeds.
        /// </summary>
        public IList<psbe> Targets { get; }
    }
}
