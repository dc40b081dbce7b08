using Signals;
using System.Collections.Generic;

namespace Licensing
{
  /// <summary>
  /// Data structure for the output of a direct sound calculation.
  /// For each mapping point, one transfer function and one time delay are held.
  /// </summary>
  class SpectrumResult
  {
    public IList<TransferFunction> TransferFunctions
    {
      get { return transferFunctions; }
      set { transferFunctions = value; }
    }

    public IList<FilteredSpectrum> FilteredTransferFunctions
    {
      get { return filteredTransferFunctions; }
      set { filteredTransferFunctions = value; }
    }

    public IList<double> Delays
    {
      get { return delays; }
      set { delays = value; }
    }

    private IList<TransferFunction> transferFunctions;

    private IList<FilteredSpectrum> filteredTransferFunctions;

    private IList<double> delays;
  }
}
