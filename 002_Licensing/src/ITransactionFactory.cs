/*
 * Creates a transaction for a project from original, new and reference signal buffers, a transfer
 * mode, a keep-selection flag and a sound source item.
 */
namespace Licensing
{
    internal interface ITransactionFactory
    {
        Licensing.ITransaction CreateTransaction(Licensing.ISoundProject project, s4sin.SignalBuffer originalSettings, s4sin.SignalBuffer newSettings, Licensing.SettingsTransfer.Mode mode, bool keepSelection, Licensing.ISoundSourceItem soundSource, s4sin.SignalBuffer referenceSettings);
    }
}
