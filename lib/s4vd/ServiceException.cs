using System;

namespace s4vd
{
    /// <summary>
    /// A DSP service refused an operation; the message carries its reply.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(ReasonCode reason, string message) : base(message)
        {
            Reason = reason;
        }

        public ReasonCode Reason { get; }

        public enum ReasonCode
        {
            GeneralError
        }
    }
}
