using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// One input of a GLL loudspeaker's input configuration and the filters it can be set to, by key.
    /// </summary>
    public class InputDefinition
    {
        public InputDefinition(string name, IDictionary<string, psbk> filters)
        {
            Name = name;
            Filters = filters;
        }

        public string Name { get; }

        public IDictionary<string, psbk> Filters { get; }
    }
}
