/*
 * An exception carrying an integer slot number, set once in the constructor. No message is passed
 * to the base Exception.
 */
using System;



namespace Licensing
{
    internal class SlotException : Exception
    {
        private int mSlot;
        public int Slot
        {
            get { return mSlot; }
            private set { mSlot = value; }
        }

        public SlotException(int slot)
        {
            this.Slot = slot;
        }
    }
}
