using System;

namespace s4sogll
{
    /// <summary>
    /// The filter of one input of an element's input configuration: the input (Input), the filter chosen of
    /// those it offers (Filter) and the outputs it reaches (Routing).
    /// </summary>
    public class SampleFilterSet
    {
        public SampleFilterSet(InputDefinition input, Action changed)
        {
            Input = input;
            Filter = new SampleFilterChoice(input, changed);
            Routing = new SignalRouting(input.Targets);
        }

        public InputDefinition Input { get; }

        public SampleFilterChoice Filter { get; }

        public SignalRouting Routing { get; }
    }
}
