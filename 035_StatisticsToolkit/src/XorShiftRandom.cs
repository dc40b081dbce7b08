/*
 * A 128-bit xorshift-plus generator: two 64-bit state words are shifted and mixed on each call,
 * and their sum is returned. State comes either from cryptographic random bytes or from an integer
 * seed folded in over five rounds.
 */
using System;
using System.Security.Cryptography;

namespace Statistics.Toolkit
{
    public class XorShiftRandom
    {
        private const ulong SeedMaskA = 44999555ul;

        private const ulong SeedMaskB = 58889393ul;

        private ulong state0;

        private ulong state1;

        public XorShiftRandom()
        {
            using (var generator = new RNGCryptoServiceProvider())
            {
                var buffer = new byte[8];
                generator.GetBytes(buffer);
                state0 = BitConverter.ToUInt64(buffer, 0);
                generator.GetBytes(buffer);
                state1 = BitConverter.ToUInt64(buffer, 0);
            }
        }

        public XorShiftRandom(int seed)
        {
            // A negative seed sign-extends in the cast, so it fills the upper bits.
            var seedA = SeedMaskA ^ (ulong)seed;
            var seedB = SeedMaskB ^ (ulong)seed;

            for (var i = 0; i < 5; i++)
            {
                state0 ^= seedA;
                NextRaw();
                state1 ^= seedB;
                NextRaw();
            }
        }

        public ulong NextRaw()
        {
            var value = state0;
            state0 = state1;
            value = value ^ (value << 23);
            value = value ^ (value >> 17);
            value = value ^ (state0 ^ (state0 >> 26));
            state1 = value;

            // The sum wraps modulo 2^64 in the default unchecked context.
            return state1 + state0;
        }
    }
}
