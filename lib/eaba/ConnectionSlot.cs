using System.Collections.Generic;
using System.Linq;

namespace eaba
{
    /// <summary>
    /// One slot of a box type's input configuration: the box inputs it feeds ("noinput" for none) and the filter
    /// library entry they are set from.
    /// </summary>
    public class ConnectionSlot
    {
        private readonly IList<string> inputNames;

        public ConnectionSlot(IList<string> inputNames, string entryName)
        {
            this.inputNames = inputNames;
            EntryName = entryName;
        }

        /// <summary>
        /// The first input the slot feeds.
        /// </summary>
        public string Target => inputNames.FirstOrDefault() ?? "";

        public string EntryName { get; }

        public IEnumerable<string> GetInputNames() => inputNames;

        public void GetParts(out string target, out string entryName)
        {
            target = Target;
            entryName = EntryName;
        }
    }
}
