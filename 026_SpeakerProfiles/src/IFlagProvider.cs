using TELVETIX.Base;
using FileBundles;

namespace SpeakerProfiles
{
    /// <summary>
    /// Defines methods for converting a configuration in PDTF to the corresponding in MVR.
    /// </summary>
    public interface IFlagProvider
    {
        /// <summary>
        /// Name of the flag enabling Sound Source Sub-Arrays.
        /// </summary>
        string FlagName { get; }

        /// <summary>
        /// Returns a tuple with specific MVR attributes for the given configuration.
        /// </summary>
        /// <param name="system">The loudspeaker system.</param>
        /// <returns>MVR Attributes.</returns>
        ItemFlag CreateFlag(GeneralSystem system);
    }
}
