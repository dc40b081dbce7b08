/*
 * Wraps the license's sound source type name in a flag under the fixed key "soundSourceType", a
 * name that OrderedFlagUpdates ignores as a dependency.
 */
using FileBundles;
using SpeakerProfiles;
using Geometry;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SoundSourceTypeProvider : IItemEvaluator
    {
        private readonly IModelTypeNameProvider soundSourceTypeMapper;

        public SoundSourceTypeProvider(IModelTypeNameProvider soundSourceTypeMapper){
            ArgumentGuard.ThrowIfNullNamed(soundSourceTypeMapper, "soundSourceTypeMapper");
            this.soundSourceTypeMapper=soundSourceTypeMapper;
        }

        public ItemFlag GetSoundSourceType(eaba.License license){
            string text=this.soundSourceTypeMapper.GetTypeName(license);
            return new ItemFlag("soundSourceType", text);
        }
    }
}
