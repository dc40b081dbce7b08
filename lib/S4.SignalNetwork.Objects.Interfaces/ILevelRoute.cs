using System.Collections.Generic;
using S4.Core;
using Signals;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// One input route of a channel: its id, its weighting over frequency and the sources it feeds
    /// (002 also calls it hfak).
    /// </summary>
    public interface ILevelRoute
    {
        TransferFunction Weights { get; }

        IList<IReceiverOrientation> Sources { get; set; }

        ObjectId Identifier { get; }
    }
}
