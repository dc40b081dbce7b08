using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// Represents a receiver <see cref="IExecutableNode"/> as a flag that follows its position in the projection plane.
    /// </summary>
    /// <seealso cref="s4dtd.VisualBase" />
    internal class ReceiverFlagVisual : s4dtd.VisualBase
    {
        private readonly List<s4dtg.IChartElement> children = new List<s4dtg.IChartElement>();

        private readonly List<s4dtg.IDrawable> outlines = new List<s4dtg.IDrawable>();

        private readonly PointSynchronizer positionSync;

        private const double OutlineWidth = 0.0005;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverFlagVisual"/> class.
        /// </summary>
        /// <param name="receiver">The receiver.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="implSettings">The settings.</param>
        /// <param name="layerInfo">The layer information.</param>
        public ReceiverFlagVisual(IExecutableNode receiver, IPositionable projectionPlane, s4dti.ThemeManager implSettings, IIntMap layerInfo)
        {
            this.positionSync = new PointSynchronizer(receiver.Body, projectionPlane, this.Layout);

            var receiverTransform = new ObservableValue();
            receiverTransform.Assign(receiver.Tag);

            // flag visualization
            var inner = new ReceiverMarkers(receiver, receiverTransform, implSettings, layerInfo);
            this.children.Add(inner);

            var outline = new s4dtd.LineShape(ReceiverShapes.OutlinePoints(), implSettings.GetColor("Receiver_FlagOutlineColor"),
                OutlineWidth, s4dtg.FillMode.sold, s4dtg.LineEnd.None);

            this.outlines.Add(outline);
        }

        public override ICollection<s4dtg.IChartElement> Children => this.children;

        public override ICollection<s4dtg.IDrawable> Lines => this.outlines;
    }
}
