/*
 * Builds an SDK Version contract from major, minor, revision and build numbers. With no System
 * import, the bare Version name resolves to the SDK type.
 */
using PowersoftSDK.Audio.Common.WCFService.Common;

namespace ArmoniaClient
{
	public static class VersionFactory
	{
		/// <summary>
		/// Creates a version object.
		/// </summary>
		public static PowersoftSDK.Audio.Common.WCFService.Common.Version CreateVersion(int major, int minor, int revision, int build)
		{
			return new Version
			{
				Major = major,
				Minor = minor,
				Revision = revision,
				Build = build
			};
		}
	}
}
