using s4fs;
using s4fsg;
using Geometry;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SoundSourceTypeProvider : IItemEvaluator
    {
        private readonly tmkj soundSourceTypeMapper;

        public SoundSourceTypeProvider(tmkj soundSourceTypeMapper){
            ArgumentGuard.ThrowIfNullNamed(soundSourceTypeMapper, "soundSourceTypeMapper");
            this.soundSourceTypeMapper=soundSourceTypeMapper;
        }

        /// <summary>
        /// The key "soundSourceType" is one of the dependencies that OrderedFlagUpdates ignores.
        /// </summary>
        public ecwr GetSoundSourceType(eaba.License license){
            string text=this.soundSourceTypeMapper.oawh(license);
            return new ecwr("soundSourceType", text);
        }
    }
}
