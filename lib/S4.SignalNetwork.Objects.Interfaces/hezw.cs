using System;
using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The receivers an optimisation may use and which one is selected.
    /// </summary>
    public interface hezw
    {
        event Action<IList<hezv>> ReceiversAdded;

        event Action Changed;

        event Action<IList<hezv>> ReceiversRemoved;

        event Action SelectionChanged;

        IList<hezv> Receivers { get; }

        int SelectedIndex { get; set; }
    }
}
