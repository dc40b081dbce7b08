using System;
using System.Text;
using BRASATRA.Cryptography;

namespace Licensing
{
	/// <summary>
	/// Checks a whitelist entry: the signature of a name, made with the program's key
	/// (SignedPluginMetadataReader.SignatureVerificationKey). A signature that cannot be verified
	/// counts as invalid.
	/// </summary>
	internal class WhitelistedSignatureChecker
	{
		private readonly IDigitalSigning signing;

		public WhitelistedSignatureChecker (IDigitalSigning signing) {
			this.signing = signing;
		}

		public bool IsSigned (string name, string signature) {
			if (string.IsNullOrEmpty (name) || string.IsNullOrEmpty (signature)) {
				return false;
			}

			try {
				return signing.VerifySignedHash (name, Encoding.UTF8, signature, new PublicKey (SignedPluginMetadataReader.SignatureVerificationKey));
			} catch (Exception) {
				return false;
			}
		}
	}
}
