using System.Collections.Generic;

namespace s4sogll
{
    /// <summary>
    /// A filter that an input of a GLL loudspeaker offers: its key (mobi), its label (mobj) and the
    /// transfer functions that together make it up (mobk), by name.
    /// </summary>
    public class psbk
    {
        public psbk(string key, string label, IDictionary<string, s4si.TransferFunction> transferFunctions)
        {
            mobi = key;
            mobj = label;
            mobk = transferFunctions;
        }

        public string mobi { get; }

        public string mobj { get; }

        public IDictionary<string, s4si.TransferFunction> mobk { get; }
    }
}
