/*
 * Adds mouse-wheel zoom to a grid. WheelZoomMode registers a MouseWheelZoomBehavior under
 * map.Dimension0. The behavior listens for wheel up and wheel down and asks the panel controller
 * to zoom out or in at the pointer.
 */
namespace Licensing
{
    class WheelZoomMode : TreeNode2, Canvas2D.IGridNode
    {
        public WheelZoomMode(
            IIntMap map,
            IPanelController controller)
            : base(
                map.Dimension0,
                new MouseWheelZoomBehavior(controller))
        {
        }
    }
    sealed class MouseWheelZoomBehavior : ChartEditor.EditToolBase
    {
        /// <summary>
        /// Static bindings are shared by every instance, so OnPressed can compare incoming ids
        /// against their Id values.
        /// </summary>
        private static readonly Canvas2D.ActionButton
                                wheelDown =
                                    new Canvas2D.ActionButton(
                                        "Mouse Wheel Down",
                                        Canvas2D.ActionKind.WheelDown);
        private static readonly Canvas2D.ActionButton
            wheelUp =
                new Canvas2D.ActionButton(
                    "Mouse Wheel Up",
                    Canvas2D.ActionKind.WheelUp);
        private readonly IPanelController controller;
        public MouseWheelZoomBehavior(IPanelController controller) : base(
            new[]
            {
                wheelDown,
                wheelUp
            })
        {
            this.controller = controller;
            Frame = new NoOpEditState();
        }
        public override void OnPressed(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // Wheel up zooms out and wheel down zooms in, each centred on the pointer position.
            // Any other id does nothing.
            if (id == wheelUp.Id)
            {
                controller.ZoomOutAt(point);
            }

            if (id == wheelDown.Id)
            {
                controller.ZoomInAt(point);
            }
        }
    }
}
