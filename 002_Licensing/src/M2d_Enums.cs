/*
 * Translates enum values into other enum types using fixed lookup tables. A license's Kind becomes
 * a LoopMode, and a Direction becomes a pinpoint mode from the sound-source DLL interface. Each
 * table holds exactly the listed pairs.
 */
using eaba;

namespace Licensing
{
	public static class TargetModeExtensions
	{
		public static LoopMode ToTargetMode ( this License license )
		{
			// Dictionary lookup: any Kind other than Loudspeaker, LineArray or Cluster throws
			// KeyNotFoundException.
			return targetModes[license.Kind];
		}

		private static readonly System.Collections.Generic.Dictionary<License.SystemKind , LoopMode> targetModes = new System.Collections.Generic.Dictionary<License.SystemKind , LoopMode>()
		{
			{ License.SystemKind.Loudspeaker, LoopMode.Once },
			{ License.SystemKind.LineArray, LoopMode.Repeat },
			{ License.SystemKind.Cluster, LoopMode.Hold }
		};

	}

	static class PinPointModeMapper
	{
		internal static BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode ToPinPointMode ( Direction direction )
		{
			// Only None, Single, Dual and Nearest are mapped. Any other Direction throws
			// KeyNotFoundException.
			return pinPointModes[direction];
		}
		private static readonly System.Collections.Generic.IDictionary<Direction , BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode> pinPointModes = new System.Collections.Generic.Dictionary<Direction , BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode>()
		{
			{ Direction.None, BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.None },
			{ Direction.Single, BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.UseSinglePinpoint },
			{ Direction.Dual, BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.UseTwoPinpoints },
			{ Direction.Nearest, BRASATRA.SoundSources.DllInterfaceTypes.PinPointMode.ShowBestPinpoint }
		};
	}
}
