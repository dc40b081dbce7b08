using System;

namespace s4syno
{
    /// <summary>
    /// Thrown when the local database service cannot answer a query.
    /// </summary>
    public class bbbk : Exception
    {
        public bbbk(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
