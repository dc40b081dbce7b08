namespace BRASATRA.Plugin.VDSP.ChangeOutCountOp
{
    /// <summary>
    /// The virtual-DSP plug-in's change of a source's output count, handed to
    /// Licensing.IOutputChangeHandler.OnOutputsChanged; 002 calls none of its members.
    /// </summary>
    public interface IChangeOutputsOperation
    {
    }
}
