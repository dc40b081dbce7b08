namespace Licensing
{
	/// <summary>
	/// Accepts a source whose optimisation is a FIRmaker run: the Playing mode, in which
	/// OptimizationRunner opens the FIRmaker window.
	/// </summary>
	internal class FirmakerWhitelistCheck : IAcceptRule
	{
		public bool Accept (ISoundSourceItem item) {
			return item.Mode == TransportState.Playing;
		}
	}
}
