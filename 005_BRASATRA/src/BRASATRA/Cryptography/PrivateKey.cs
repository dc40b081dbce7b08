/*
 * Holds a private key string once each underscore-separated field has been checked as valid
 * Base64. Otherwise it throws ArgumentException naming the first bad field.
 */
using System;
using Cryptography.Encoding;

namespace BRASATRA.Cryptography
{
    public class PrivateKey
    {
        private readonly string _value;

        public PrivateKey(string value)
        {
            Validate(value);

            _value = value;
        }

        public string Value => _value;

        private static void Validate(string value)
        {
            // A string with no underscores, such as a Base64 CNG blob, counts as one field. A
            // trailing underscore leaves an empty last field, which decodes to an empty array and
            // passes.
            var values = value.Split('_');

            foreach (var privateKeyValue in values)
            {
                try
                {
                    Convert.FromBase64String(privateKeyValue);
                }
                catch (FormatException)
                {
                    throw new ArgumentException(ResourceStringLoader.GetStringById(28088) + privateKeyValue + ResourceStringLoader.GetStringById(27946));
                }
            }
        }
    }
}
