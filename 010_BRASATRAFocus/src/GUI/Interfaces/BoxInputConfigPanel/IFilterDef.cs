/*
 * Declares a read-only contract exposing a key, a label and a list of transfer functions.
 */
using Signals;
using System.Collections.Generic;

namespace BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel
{
    public interface IFilterDef
    {
        string Key { get; }
        string Label { get; }

        IList<TransferFunction> TransferFunctions { get; }


    }

}
