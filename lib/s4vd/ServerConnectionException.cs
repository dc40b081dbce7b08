using System;

namespace s4vd
{
    /// <summary>
    /// A DSP driver's server could not be reached (FirBatchSender reports it as a failed connection).
    /// </summary>
    public class ServerConnectionException : Exception
    {
        public ServerConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
