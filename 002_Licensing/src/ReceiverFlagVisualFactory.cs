using System.ComponentModel.Composition;

namespace Licensing
{
    /// <summary>
    /// Visu factory for receiver <see cref="IExecutableNode"/> shown as flags.
    /// </summary>
    /// <seealso cref="IHandleProvider" />
    [Export]
    internal class ReceiverFlagVisualFactory : IHandleProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverFlagVisualFactory"/> class.
        /// </summary>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="implSettings">The settings to use.</param>
        /// <param name="layerInfo">The layer information.</param>
        public ReceiverFlagVisualFactory(IPositionable projectionPlane, s4dti.ThemeManager implSettings, IIntMap layerInfo)
        {
            this.projectionPlane = projectionPlane;
            this.settings = implSettings;
            this.layerInfo = layerInfo;
        }

        public s4dtg.IChartElement CreateItem(IExecutableNode receiver)
        {
            return new ReceiverFlagVisual(receiver, this.projectionPlane, this.settings, this.layerInfo);
        }

        private readonly IPositionable projectionPlane;

        private readonly s4dti.ThemeManager settings;

        private readonly IIntMap layerInfo;
    }
}
