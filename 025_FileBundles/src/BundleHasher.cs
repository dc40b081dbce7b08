/*
 * Hashes a bundle's content into a string by taking SHA-256 over one byte sequence and passing the
 * digest through Base32Codec. The sequence is the primary file's bytes followed by all additional
 * files' bytes sorted lexicographically. Sorting makes the hash independent of the order of the
 * additional files, and file names never enter it.
 */
using Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Cryptography;

namespace FileBundles
{
    [Export]
    public class BundleHasher : IBundleHasher
    {
        public string ComputeHash(IFileBundle file)
        {
            byte[] fileData = GetFormatRelevantData(file);

            byte[] hash;

            using (SHA256 cryptoProvider = SHA256.Create())
            {
                hash = cryptoProvider.ComputeHash(fileData);
            }

            return new Base32Codec().Decode(hash);
        }

        private class ByteArrayComparer : IComparer<byte[]>
        {
            /// <inheritdoc />
            public int Compare(byte[] x, byte[] y)
            {
                // Compares byte by byte up to the shorter length, and if those bytes are equal the
                // shorter array sorts first; for example {1,2} comes before {1,2,0}, and {1,3}
                // after both.
                var end = Math.Min(x.Length, y.Length);
                for (int i = 0; i < end; i++)
                {
                    var xyComparison = x[i].CompareTo(y[i]);
                    if (xyComparison != 0)
                    {
                        return xyComparison;
                    }
                }
                return x.Length.CompareTo(y.Length);
            }
        }

        private static byte[] GetFormatRelevantData(IFileBundle file)
        {
            return file.PrimaryFile.Data.Concat(file.AdditionalFiles.Select(_ => _.Data)
                .OrderBy(_ => _, new ByteArrayComparer()).SelectMany(_ => _)).ToArray();
        }
    }
}
