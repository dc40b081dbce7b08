using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// A filter that an input of a GLL loudspeaker offers: its key (Key), its label (Label) and the
    /// transfer functions that together make it up (TransferFunctions), by name.
    /// </summary>
    public class InputFilter
    {
        public InputFilter(string key, string label, IDictionary<string, s4si.TransferFunction> transferFunctions)
        {
            Key = key;
            Label = label;
            TransferFunctions = transferFunctions;
        }

        public string Key { get; }

        public string Label { get; }

        public IDictionary<string, s4si.TransferFunction> TransferFunctions { get; }
    }
}
