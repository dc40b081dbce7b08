using System.Collections.Generic;
using System.Numerics;

namespace BRASATRA.Plugin.TransferFunction
{
    /// <summary>
    /// A filter's complex response, one value for each frequency.
    /// </summary>
    public interface ITransferFunction
    {
        IReadOnlyList<double> Frequencies { get; }
        IReadOnlyList<Complex> Values { get; }
    }
}
