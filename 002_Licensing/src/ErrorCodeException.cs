/*
 * An exception that carries only an integer code, set once in its constructor. No message is
 * passed to the base Exception.
 */
using System;



namespace Licensing
{
    internal class ErrorCodeException : Exception
    {
        private int mCode;
        public int Code
        {
            get { return mCode; }
            private set { mCode = value; }
        }

        public ErrorCodeException(int code)
        {
            this.Code = code;
        }
    }
}
