using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Standard comparer for byte arrays. Compares the arrays, by first comparing
    /// the minimum length of the two arrays. If there are differences whithin this
    /// minimum array length, these differences are returned. If the these minimum length
    /// of the two arrays is equal, the length is returned.
    /// </summary>
    public class ByteArrayComparer : IComparer<byte[]>
    {
        /// <summary>
        /// Implementation of the compare method for two byte arrays.
        /// </summary>
        /// <param name="x">The first byte array.</param>
        /// <param name="y">The second byte array.</param>
        /// <returns>Result of Compare.</returns>
        public int Compare(byte[] x, byte[] y)
        {
            // Arrays are ordered lexicographically by unsigned byte value; when one array is a
            // prefix of the other, the shorter one sorts first. A null argument throws.
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
            {
                int j = x[i].CompareTo(y[i]);
                if (j != 0)
                    return j;
            }

            return x.Length.CompareTo(y.Length);
        }
    }
}
