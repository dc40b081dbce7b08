/*
 * Called with a sound source item and a change-outputs operation.
 */
namespace Licensing
{
    internal interface IOutputChangeHandler
    {
        void OnOutputsChanged(Licensing.ISoundSourceItem item, BRASATRA.Plugin.VDSP.ChangeOutCountOp.IChangeOutputsOperation operation);
    }
}
