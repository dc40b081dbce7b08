using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// The filters a filter library entry offers to choose from; empty for an entry the system does not hold.
    /// </summary>
    public class ParameterList : ReadOnlyItemList<LibraryPart>
    {
        public ParameterList()
        {
        }

        public ParameterList(IEnumerable<LibraryPart> parts)
            : base(parts)
        {
        }
    }
}
