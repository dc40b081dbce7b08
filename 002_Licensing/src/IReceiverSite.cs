using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// A named set of receiving positions (an audience zone) offered in the tilt-line dialog.
    /// </summary>
    internal interface IReceiverSite
    {
        string Name { get; }

        IEnumerable<IReceiverEntry> Receivers { get; }
    }
}
