/*
 * Wraps a source type string in a "soundSourceType" flag, unchanged.
 */
using System.ComponentModel.Composition;

using FileBundles;

namespace SpeakerProfiles
{
    [Export]
    public class SoundSourceTypeProvider : ISourceTypeProvider
    {
        public ItemFlag CreateSourceType(string sourceType)
            => new ItemFlag("soundSourceType", sourceType);
    }
}
