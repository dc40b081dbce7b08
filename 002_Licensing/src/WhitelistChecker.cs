namespace Licensing
{
	/// <summary>
	/// Allows the spatial (3D) optimisation only for a FIRmaker run of a sound source whose name is
	/// whitelisted; both checks must accept it.
	/// </summary>
	internal class WhitelistChecker : IAcceptRule
	{
		private readonly IAcceptRule firmakerCheck;
		private readonly IAcceptRule soundSourceCheck;

		public WhitelistChecker (FirmakerWhitelistCheck firmakerCheck, SoundSourceWhitelistCheck soundSourceCheck) {
			this.firmakerCheck = firmakerCheck;
			this.soundSourceCheck = soundSourceCheck;
		}

		public bool Accept (ISoundSourceItem item) {
			return firmakerCheck.Accept (item) && soundSourceCheck.Accept (item);
		}
	}
}
