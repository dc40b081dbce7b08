/*
 * Holds one integer index, set once by the constructor through a private setter and read-only
 * afterwards.
 */
using System;

namespace Licensing
{
    internal class IndexHolder
    {
        public IndexHolder(int inputNumber)
        {
            Index = inputNumber;
        }

        private int index;
        public int Index
        {
            get
            {
                return index;
            }
            private set
            {
                index = value;
            }
        }
    }
}
