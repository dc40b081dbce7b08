using System;

namespace s4sogll
{
    /// <summary>
    /// The filter of one input of an element's input configuration: the input (xaxv), the filter chosen of
    /// those it offers (xaxw) and the outputs it reaches (Routing).
    /// </summary>
    public class SampleFilterSet
    {
        public SampleFilterSet(InputDefinition input, Action changed)
        {
            xaxv = input;
            xaxw = new SampleFilterChoice(input, changed);
            Routing = new SignalRouting(input.Targets);
        }

        public InputDefinition xaxv { get; }

        public SampleFilterChoice xaxw { get; }

        public SignalRouting Routing { get; }
    }
}
