/*
 * Shared string constants for item metadata: keys, plus values that some keys take. FilenameKey
 * ties FlagFactory, which writes the flag, to BundleConverter, which refuses items without it.
 */
namespace FileBundles
{
    /// <summary>
    ///     Provides metadata related to the loudspeaker file bundles.
    /// </summary>
    public static class MetadataKeys
    {
        public const string FilenameKey = "filename";
        public const string EnableForSubArraysKey = "enableForSubArrays";
        public const string HasExternalsKey = "hasExternals";
        public const string RequiredExternalSpeakerDllVersionKey = "ExternalSpeakerDllVersion";
        public const string PluginMetadataKey = "pluginMetadata";
        public const string SoundSourceTypeKey = "soundSourceType";

        public const string ClusterValue = "Cluster";
        public const string LineArrayValue = "Line array";
        public const string LoudspeakerValue = "Loudspeaker";
        public const string UnknownValue = "Unknown";

        /// <summary>
        /// Booleans are kept as lowercase strings, so compare against these constants rather than
        /// parsing.
        /// </summary>
        public const string TrueValue = "true";
        public const string FalseValue = "false";
    }
}
