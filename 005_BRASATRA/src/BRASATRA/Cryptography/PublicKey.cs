/*
 * Holds a public key string once each underscore-separated field has decoded as Base64, and
 * rejects the first failing field with ArgumentException.
 */
using System;
using Cryptography.Encoding;

namespace BRASATRA.Cryptography
{
    public class PublicKey
    {
        private readonly string _value;

        public PublicKey(string value)
        {
            Validate(value);

            _value = value;
        }

        public string Value => _value;

        private static void Validate(string value)
        {
            // The KeyCodec format ends with an underscore, so its ninth, empty part is checked too
            // and decodes without error.
            var values = value.Split('_');

            foreach (var publicKeyValue in values)
            {
                try
                {
                    Convert.FromBase64String(publicKeyValue);
                }
                catch (FormatException)
                {
                    throw new ArgumentException(ResourceStringLoader.GetStringById(28298) + publicKeyValue + ResourceStringLoader.GetStringById(27946));
                }
            }
        }
    }
}
