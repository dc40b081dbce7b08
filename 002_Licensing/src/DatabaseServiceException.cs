namespace Licensing
{
    using System;

    /// <summary>
    /// Thrown whenever the database server could not be loaded.
    /// </summary>
    public class DatabaseServiceException : Exception
    {
        /// <summary>
        /// Carries only a message; no inner exception.
        /// </summary>
        public DatabaseServiceException(string message)
            : base(message)
        {
        }
    }
}
