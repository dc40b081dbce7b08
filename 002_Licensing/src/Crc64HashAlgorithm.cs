using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Licensing
{
    /// <summary>
    /// Hash algorithm based on CRC64 hash.
    /// </summary>
    internal class Crc64HashAlgorithm : HashAlgorithm
    {
        /// <summary>
        /// With a zero seed and no final XOR, the hash of empty input is 0.
        /// </summary>
        private const ulong DefaultSeed = 0;

        private readonly ulong[] table;
        private ulong crc;

        /// <summary>
        /// Constructor for standard ECM64 polynomial.
        /// </summary>
        public Crc64HashAlgorithm() : this(0x42F0E1EBA9EA3693)
        {
        }

        /// <summary>
        /// Constructor for specified with specified ECM64 polynomial.
        /// </summary>
        /// <param name="polynomial">The polynomial.</param>
        public Crc64HashAlgorithm(ulong polynomial) : this(polynomial, DefaultSeed)
        {
        }
        
        /// <summary>
        /// Default constructor with the initial hash value specified as a parameter.
        /// </summary>
        /// <param name="polynomial">Polynomial.</param>
        /// <param name="seed">Initial hash value.</param>
        private Crc64HashAlgorithm(ulong polynomial, ulong seed)
        {
            this.table = InitializeTable(polynomial);
            // The running CRC is kept between ComputeHash calls because Initialize does nothing,
            // so reusing an instance continues from the previous result; create a new instance for
            // each hash.
            crc = seed;
        }

        /// <summary>
        /// Initialize the hash algorithm.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Used to add a block of data for hashing.
        /// Makes use of the static CalculateHash function.
        /// </summary>
        /// <param name="data">Byte array with the data for which a hash value is to be calculated.</param>
        /// <param name="start">The position where the data begins.</param>
        /// <param name="end">Index of the element after the last element in the block.</param>
        protected override void HashCore(byte[] data, int start, int end)
        {
            crc = CalculateHash(crc, table, data, start, end);
        }

        /// <summary>
        /// Used to retrieve the hash value.
        /// </summary>
        /// <returns>Hash value.</returns>
        protected override byte[] HashFinal()
        {
            byte[] hashValue = ToBigEndianBytes(crc);
            HashValue = hashValue;
            return hashValue;
        }

        /// <summary>
        /// Method used to calculate a hash value for a specified block of data,
        /// which is used by HashCore.
        /// </summary>
        /// <param name="seed">CRC value.</param>
        /// <param name="crcTable">Crc table.</param>
        /// <param name="data">Byte array with the data for which a hash value is to be calculated.</param>
        /// <param name="start">The position where the data begins.</param>
        /// <param name="end">Index of the element after the last element in the block.</param>
        /// <returns>Hash value.</returns>
        private static ulong CalculateHash(ulong seed, ulong[] crcTable, IList<byte> data, int start, int end)
        {
            ulong value = seed;
            for (int i = start; i < end; i++)
                value = (value >> 8) ^ crcTable[((int)data[i] ^ (int)value) & 0xff];

            return value;
        }

        /// <summary>
        /// Private static method which converts the CRC value to a byte array.
        /// </summary>
        /// <param name="value">CRC value.</param>
        /// <returns>CRC value as a byte array.</returns>
        private static byte[] ToBigEndianBytes(ulong value)
        {
            // Always emitted most-significant byte first, whatever the machine's byte order.
            byte[] byteArray = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(byteArray);
            return byteArray;
        }

        /// <summary>
        /// Calculates and initializes a lookup table for CRC with these attributes for the specified polynomial.
        /// </summary>
        /// <param name="polynomial">The polynomial for which a lookup table is to be calculated.</param>
        /// <returns>Collection of CRC bytes.</returns>
        private static ulong[] InitializeTable(ulong polynomial)
        {
            return CreateTable(polynomial);
        }

        /// <summary>
        /// Private static method which is used by the InitializeTable method to calculate a lookup table.
        /// </summary>
        /// <param name="polynomial">The polynomial for which a lookup table is to be calculated.</param>
        /// <returns>Collection of CRC bytes.</returns>
        private static ulong[] CreateTable(ulong polynomial)
        {
            // Reflected table: the polynomial is applied on each shift to the right, which matches
            // the update in CalculateHash. The polynomial is used exactly as passed and is not
            // bit-reversed.
            ulong[] createdTable = new ulong[256];
            for (int i = 0; i < 256; i++)
            {
                ulong entry = (ulong)i;
                for (int j = 0; j < 8; j++)
                    if ((entry & 1) == 1) entry = (entry >> 1) ^ polynomial;
                    else entry >>= 1;
                createdTable[i] = entry;
            }

            return createdTable;
        }
    }
}
