using System;
using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The receivers an optimisation may use and which one is selected.
    /// </summary>
    public interface IReceiverSelector
    {
        event Action<IList<ISelectableReceiver>> ReceiversAdded;

        event Action Changed;

        event Action<IList<ISelectableReceiver>> ReceiversRemoved;

        event Action SelectionChanged;

        IList<ISelectableReceiver> Receivers { get; }

        int SelectedIndex { get; set; }
    }
}
