using System.Linq;

namespace Licensing
{
	/// <summary>
	/// Accepts a sound source when one entry of the whitelist is a valid signature of its name
	/// (the name the licence features are looked up by). An empty list accepts nothing.
	/// </summary>
	internal class SoundSourceWhitelistCheck : IAcceptRule
	{
		private readonly INameList whitelist;
		private readonly WhitelistedSignatureChecker signatureChecker;

		public SoundSourceWhitelistCheck (INameList whitelist, WhitelistedSignatureChecker signatureChecker) {
			this.whitelist = whitelist;
			this.signatureChecker = signatureChecker;
		}

		public bool Accept (ISoundSourceItem item) {
			return whitelist.Names.Any (entry => signatureChecker.IsSigned (item.Label2, entry));
		}
	}
}
