using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// A factory for shifted outline visualisations of sound sources.
    /// </summary>
    internal class ShiftedOutlineVisualFactory : IItemQuery
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShiftedOutlineVisualFactory"/> class.
        /// </summary>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="perspective">The perspective source.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="circleMechanismVisuFactory">Creation assistant for the projections.</param>
        public ShiftedOutlineVisualFactory(IPositionable projectionPlane, Paths.PositionOrientation2 perspective, s4dti.ThemeManager settings, IPartFactory circleMechanismVisuFactory)
        {
            this.projectionPlane = projectionPlane;
            this.perspective = perspective;
            this.settings = settings;
            this.projectionFactory = circleMechanismVisuFactory;
        }

        public IEnumerable<IBackground> CreateItems(IFrameSource flagging, int layerPosition, int layerVisuBaseItemId)
        {
            var outputVisu = this.projectionFactory.CreateProjection(this.projectionPlane, this.perspective, EventRunner.Point3D.Zero());

            var coreOutputVisu = new ShiftedOutlineVisual(flagging, outputVisu, this.settings, layerVisuBaseItemId);

            return new List<IBackground> { coreOutputVisu };
        }

        private readonly IPositionable projectionPlane;

        private readonly Paths.PositionOrientation2 perspective;

        private readonly s4dti.ThemeManager settings;

        private readonly IPartFactory projectionFactory;
    }
}
