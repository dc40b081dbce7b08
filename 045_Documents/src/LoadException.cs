/*
 * Exception carrying an IBinaryDocument in a settable Context property, besides the message and an
 * optional inner exception.
 */
using System;

namespace Documents
{
    public class LoadException : Exception
    {
        public LoadException(string message, IBinaryDocument document, Exception inner = null)
            : base(message, inner)
        {
            this.Context = document;
        }

        public IBinaryDocument Context { get; set; }
    }
}
