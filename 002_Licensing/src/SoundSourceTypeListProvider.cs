/*
 * Returns the license's sound source type name as a one-element list, using a mapper of the same
 * type as SoundSourceTypeProvider.
 */
using FileBundles;
using SpeakerProfiles;
using Geometry;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Licensing
{
    [Export]
    internal class SoundSourceTypeListProvider : IItemLister
    {
        private readonly IModelTypeNameProvider soundSourceTypeMapper;

        public SoundSourceTypeListProvider(IModelTypeNameProvider soundSourceTypeMapper){
            this.soundSourceTypeMapper=soundSourceTypeMapper;
            ArgumentGuard.ThrowIfNullNamed(soundSourceTypeMapper, "soundSourceTypeMapper");
        }

        /// <summary>
        /// A new list is built on each call.
        /// </summary>
        public IEnumerable<string> GetSoundSourceTypes(eaba.License license){
            return new List<string>
            {
                this.soundSourceTypeMapper.GetTypeName(license)
            };
        }
    }
}
