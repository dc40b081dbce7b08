namespace Licensing
{
    /// <summary>
    /// Carrying a source's settings over into a transaction (ITransactionFactory.CreateTransaction
    /// takes its Mode); nothing in 002 names a mode yet.
    /// </summary>
    internal static class SettingsTransfer
    {
        internal enum Mode
        {
        }
    }
}
