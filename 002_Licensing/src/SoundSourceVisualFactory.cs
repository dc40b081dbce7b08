using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Creates the composite visual of a sound source.
    /// </summary>
    internal class SoundSourceVisualFactory : IItemQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundSourceVisualFactory"/> class.
        /// </summary>
        /// <param name="soundSourceVisuFactory">The sound source visu factory.</param>
        /// <param name="soundSource2DVisuFactory">The sound source screen visu factory.</param>
        /// <param name="soundSource3DVisuFactory">The sound source world visu factory.</param>
        /// <param name="portmap">The portmap.</param>
        /// <param name="perspective">The perspective.</param>
        public SoundSourceVisualFactory(IScopeBuilder soundSourceVisuFactory, IScopeBuilderAlt soundSource2DVisuFactory,
            IPartBuilder soundSource3DVisuFactory, Paths.LayoutEngine portmap, Paths.PositionOrientation2 perspective)
        {
            this.soundSourceVisuFactory = soundSourceVisuFactory;
            this.soundSource2DVisuFactory = soundSource2DVisuFactory;
            this.soundSource3DVisuFactory = soundSource3DVisuFactory;
            this.portmap = portmap;
            this.perspective = perspective;
        }

        public IEnumerable<IBackground> CreateItems(IFrameSource flagging, int layerPosition, int layerVisuBaseItemId)
        {
            var outputVisu = new CompositeVisual(flagging, this.portmap, this.perspective, this.soundSourceVisuFactory, this.soundSource2DVisuFactory, this.soundSource3DVisuFactory, layerVisuBaseItemId);

            return new List<IBackground> { outputVisu };
        }

        private readonly IScopeBuilder soundSourceVisuFactory;

        private readonly IScopeBuilderAlt soundSource2DVisuFactory;

        private readonly IPartBuilder soundSource3DVisuFactory;

        private readonly Paths.LayoutEngine portmap;

        private readonly Paths.PositionOrientation2 perspective;
    }
}
