using BRASATRA.Plugin.TransferFunction;

namespace BRASATRA.Plugin.VirtualDSP.OutputFilters
{
    /// <summary>
    /// Writes a transfer function into the virtual DSP's output filter of one channel.
    /// </summary>
    public interface IOutputFilterAccess
    {
        void SetFilter(int index, ITransferFunction transferFunction);
    }
}
