using System.ComponentModel.Composition;

using S4.FormatSpecs;

namespace SpeakerProfiles
{
    [Export]
    public class SoundSourceTypeProvider : ISourceTypeProvider
    {
        /// <summary>
        /// Passes sourceType through unchanged, null included.
        /// </summary>
        public TelvetixConfigurationFunctionData CreateSourceType(string sourceType)
            => new TelvetixConfigurationFunctionData("soundSourceType", sourceType);
    }
}
