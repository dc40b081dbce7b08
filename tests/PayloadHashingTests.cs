using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Signing;
using Xunit;

namespace Tests
{
    public class PayloadHashingTests
    {
        [Fact]
        public void ComposedPayloadIsHashedWithSha512()
        {
            var payload = new byte[] { 7, 8, 9 };
            var composed = new PayloadComposer().Compose(payload, "ab", "c");

            // UTF-16 "ab", a zero byte, UTF-16 "c", a zero byte, then the payload.
            var expected = Encoding.Unicode.GetBytes("ab").Concat(new byte[] { 0 })
                .Concat(Encoding.Unicode.GetBytes("c")).Concat(new byte[] { 0 }).Concat(payload).ToArray();
            Assert.Equal(expected, composed);

            var hash = new Sha512Hasher().Hash(composed);
            Assert.Equal(SHA512.Create().ComputeHash(expected), hash);
        }
    }
}
