// This class holds NO licence key. The built-in keys that CreateVariant1..11 returned are not in the tree and none is
// made here: each of them yields an empty key (all bytes zero), which grants no feature (its state is None).
using System;

namespace Licensing
{
    /// <summary>
    /// A licence key as a vendor's licensing client hands it out (LicenceChecker): <see cref="Payload"/> is the key's
    /// bytes, whose signature SignatureVerifier checks and against which LicenceMatcher matches a feature name;
    /// <see cref="ReadStateValue"/> is the set of features the key grants, held in its first eight bytes.
    /// </summary>
    internal class LicenseBlob
    {
        private const int KeyLength = 64;

        public LicenseBlob(byte[] key)
        {
            Payload = key;
        }

        public byte[] Payload { get; }

        public FeatureFlags ReadStateValue()
        {
            return (FeatureFlags)BitConverter.ToUInt64(Payload, 0);
        }

        public static LicenseBlob CreateVariant1() => CreateEmpty();
        public static LicenseBlob CreateVariant2() => CreateEmpty();
        public static LicenseBlob CreateVariant3() => CreateEmpty();
        public static LicenseBlob CreateVariant4() => CreateEmpty();
        public static LicenseBlob CreateVariant5() => CreateEmpty();
        public static LicenseBlob CreateVariant6() => CreateEmpty();
        public static LicenseBlob CreateVariant7() => CreateEmpty();
        public static LicenseBlob CreateVariant8() => CreateEmpty();
        public static LicenseBlob CreateVariant9() => CreateEmpty();
        public static LicenseBlob CreateVariant10() => CreateEmpty();
        public static LicenseBlob CreateVariant11() => CreateEmpty();

        /// <summary>
        /// A key with no content: its state is None, so HasFeature grants nothing through it.
        /// </summary>
        private static LicenseBlob CreateEmpty()
        {
            return new LicenseBlob(new byte[KeyLength]);
        }
    }
}
