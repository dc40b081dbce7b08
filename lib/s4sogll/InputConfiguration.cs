using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// A way of feeding a GLL loudspeaker: the key a speaker stores for it (Path), its name and its
    /// inputs in signal order.
    /// </summary>
    public class InputConfiguration
    {
        public InputConfiguration(string path, string name, IList<InputDefinition> inputs)
        {
            Path = path;
            Name = name;
            Inputs = inputs;
        }

        public string Path { get; }

        public string Name { get; }

        public IList<InputDefinition> Inputs { get; }
    }
}
