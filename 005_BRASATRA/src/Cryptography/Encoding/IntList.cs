using System;

namespace Cryptography.Encoding {
    /// <summary>
    /// Class for holding a growable list of ints.
    /// </summary>
    class IntList {
        private int[] items;
        private int count;

        public int Count {
            get {
                return count;
            }
        }

        /// <summary>
        /// The indexer is exposed as "TheItem" to callers in other languages, and reads are bounded
        /// by the array, not by count.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("TheItem")]
        public int this[int index] {
            get {
                return items[index];
            }
        }

        public IntList() {
            items = new int[16];
        }

        /// <summary>
        /// Adds an item to the list.
        /// </summary>
        /// <param name="val">item value</param>
        /// <returns>item index in array</returns>
        public int Add(int val) {
            // Growth only happens when the array is full, so capacity doubles from 16 to 32, 64
            // and so on; the starting capacity of 16 means count * 2 is never zero.
            if (count == items.Length) {
                int[] newItems = new int[count * 2];
                Array.Copy(items, 0, newItems, 0, count);

                items = newItems;
            }
            items[count] = val;
            // Post-increment returns the index the value was stored at, so the first Add returns 0
            // and Count becomes 1.
            return count++;
        }

        /// <summary>
        /// Copies the list to an array.
        /// </summary>
        public int[] ToArray() {
            // Only the first count slots are copied, so unused capacity never appears in the
            // result.
            int[] result = new int[count];
            Array.Copy(items, 0, result, 0, count);
            return result;
        }
    }
}
