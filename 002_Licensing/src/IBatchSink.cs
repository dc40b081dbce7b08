using System.Collections.Generic;

namespace Licensing
{
    internal interface IBatchSink
    {
        /// <summary>
        /// Takes a concrete List of sources but any enumerable of shapes.
        /// </summary>
        void SetSoundSources(System.Collections.Generic.List<ISoundSourceItem> soundSources);
        void SetShapes(System.Collections.Generic.IEnumerable<IShapeModel> shapes);
    }
}
