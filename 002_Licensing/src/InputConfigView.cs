/*
 * Presents an input configuration as a named group. Its nodes are one InputChannel2 per input,
 * each given the shared string store, its position in the input list and the LFE flag.
 */
using System.Collections.Generic;
using System.Linq;

namespace Licensing
{
    class InputConfigView : INamedGroup
    {
        private readonly s4sogll.InputConfiguration definition;
        private readonly IStringStore speaker;
        private IEnumerable<IGroupNode> nodes;

        public InputConfigView(s4sogll.InputConfiguration inputConfigDefinition, IStringStore speaker, bool isLfe)
        {
            Validation.ArgumentGuard.ThrowIfNullNamed(inputConfigDefinition, nameof(inputConfigDefinition));
            Validation.ArgumentGuard.ThrowIfNullNamed(speaker, nameof(speaker));
            definition = inputConfigDefinition;
            this.speaker = speaker;
            // ToArray builds the node list once here, so Nodes returns the same objects on every
            // read and does not follow later changes to definition.Inputs.
            Nodes = definition.Inputs.Select((channel, index) => new InputChannel2(channel, this.speaker, index, isLfe)).ToArray();
        }

        public string Path => definition.Path;

        public string Name => definition.Name;

        public IEnumerable<IGroupNode> Nodes
        {
            get => nodes;
            private set => nodes = value;
        }
    }
}
