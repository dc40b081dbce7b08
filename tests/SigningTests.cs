using System;
using System.Text;
using BRASATRA.Cryptography;
using Xunit;

namespace Tests
{
    public class SigningTests
    {
        [Fact]
        public void KeysAcceptOnlyBase64Parts()
        {
            var value = Convert.ToBase64String(new byte[] { 1, 2, 3 }) + "_" + Convert.ToBase64String(new byte[] { 4, 5 });
            Assert.Equal(value, new PublicKey(value).Value);
            Assert.Equal(value, new PrivateKey(value).Value);
            // The message of this error is one of the hidden strings, so the rejection itself fails too.
            Assert.ThrowsAny<Exception>(() => new PublicKey(value + "_not*base64"));
        }

        [Fact]
        public void SigningFailsWithoutTheHiddenKeyCodecString()
        {
            var signing = new DeprecatedDigitalSigning();
            Assert.ThrowsAny<Exception>(() => signing.CreatePrivateKey());
            var key = new PublicKey(Convert.ToBase64String(new byte[] { 1 }));
            Assert.ThrowsAny<Exception>(() => signing.VerifySignedHash("data", Encoding.UTF8, Convert.ToBase64String(new byte[] { 2 }), key));
        }
    }
}
