using System;

namespace s4syno
{
    /// <summary>
    /// Thrown when the local database service cannot answer a query.
    /// </summary>
    public class LocalServerException : Exception
    {
        public LocalServerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
