namespace Licensing
{
    /// <summary>
    /// Makes the transaction that runs a source's original settings through its network (a <see cref="SourceRenderer"/>;
    /// its ModifiedSettings are the renderer's Canvas).
    /// </summary>
    internal class SourceRendererFactory : ITransactionFactory
    {
        public ITransaction CreateTransaction(ISoundProject project, s4sin.SignalBuffer originalSettings, s4sin.SignalBuffer newSettings, SettingsTransfer.Mode mode, bool keepSelection, ISoundSourceItem soundSource, s4sin.SignalBuffer referenceSettings)
        {
            return new SourceRenderer(project, originalSettings);
        }
    }
}
