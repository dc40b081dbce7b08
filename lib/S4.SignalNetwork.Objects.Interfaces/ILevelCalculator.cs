using System;
using S4.Core;
using Signals;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// Works out the response at each receiver when one input (its id and spectrum) drives the
    /// channel groups of the model.
    /// </summary>
    public interface ILevelCalculator
    {
        TransferFunction[] CalculateLevels(IChannelGroupModel model, IReceiverPoint[] receivers, Tuple<ObjectId, TransferFunction> input);
    }
}
