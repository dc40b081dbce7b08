using System.Security.Cryptography;
using System.Text;

namespace BRASATRA.Cryptography
{
	public interface IDeprecatedDigitalSigning
	{
		// Goal:
		//    There should be no need for a user of this class to remember the key length.
		// Method:
		//    Base the key-byte-length on the algorithm, not on the user.
		// Justification:
		//    User-specified key lengths is just backdoor bad-algorithm adder; don't do it.
		// Conclusion:
		//    The KEYBYTESIZE should be an implementation detail.

		// -- KEY STUFF --
		PrivateKey CreatePrivateKey();
		/// <summary>
		/// The public key comes from the private key, so no separate key pair storage is needed.
		/// </summary>
		PublicKey ExtractPublicKey(PrivateKey key);

		// -- PUBLIC API BIT --
		string HashAndSignData(string dataToSign, Encoding encodingOfDataToSign, PrivateKey key);
		/// <summary>
		/// The signature is passed as Base64 text, matching the string returned by HashAndSignData.
		/// </summary>
		bool VerifySignedHash(string dataToVerify, Encoding encodingOfDataToVerify, string signedHashAsBase64String, PublicKey key);
		/// <summary>
		/// The byte overloads skip text encoding, so the caller must sign and verify the exact same
		/// bytes.
		/// </summary>
		string HashAndSignData(byte[] dataToSignAsBytes, PrivateKey key);
		bool VerifySignedHash(byte[] dataToVerifyAsBytes, string signedHashAsBase64String, PublicKey key);
	}
}
