/*
 * Pans the view with the left mouse button. A drag passes the pointer's displacement from the drag
 * start to the panel controller, and the cursor switches between an open and a closed hand. The
 * static constructor creates the drag and hover bindings shared by every instance. The dragging
 * flag enforces start, drag, end order. A drag started by any binding other than the left drag is
 * ignored, and a later OnDragged then throws.
 */
namespace Licensing
{
    sealed class ZoomDragMode : ProfileFlowBase
    {
        /// <summary>
        /// Assigned in the static constructor, which runs before any instance constructor, so the
        /// array passed to the base never holds null.
        /// </summary>
        private static readonly Canvas2D.ActionButton dragBinding;
        private static readonly Canvas2D.ActionButton hoverBinding;
        private readonly IPanelController controller;
        private bool dragging;
        private EventRunner.Point2D start;

        public ZoomDragMode(
            IPanelController zoomControlling,
            IProfileHolder profile)
            : base(
                new[]
                {
                    dragBinding,
                    hoverBinding
                },
                profile)
        {
            if (zoomControlling == null)
            {
                throw new System.ArgumentNullException(
                    nameof(zoomControlling));
            }

            controller = zoomControlling;
            Frame = new NoOpEditState();
        }
        public override void OnEntered(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            Presenter.ViewMode =
                s4dtg.CursorType.OpenHand;
        }
        public override void OnDragStarted(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // The base runs first, so its work happens even when the check below throws or the id
            // is ignored.
            base.OnDragStarted(id, point);
            if (dragging)
            {
                throw new System.Exception(
                    "BeginDrag must not be called twice without a call to EndDrag in between.");
            }
            // Only the left drag binding starts a drag; for any other id, dragging stays false.
            if (id != dragBinding.Id)
            {
                return;
            }

            dragging = true;
            start = point;
            controller.StartDrag();
            Presenter.ViewMode =
                s4dtg.CursorType.ClosedHand;
        }
        public override void OnDragged(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            if (!dragging)
            {
                throw new System.Exception(
                    "Drag must not be called without calling BeginDrag before.");
            }
            if (id == dragBinding.Id)
            {
                // Sends the total displacement from the drag start, not the step since the last
                // move. For example, with a start at (10, 10), moves to (12, 10) and then (15, 10)
                // send (2, 0) and then (5, 0).
                controller.DragBy(point - start);
            }
        }
        public override void OnDragEnded(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // The base is called before the order check, so it runs even when no drag was started.
            base.OnDragEnded(id, point);
            if (!dragging)
            {
                throw new System.Exception(
                    "EndDrag must not be called without calling BeginDrag before.");
            }
            dragging = false;
        }
        static ZoomDragMode()
        {
            var binding = new Canvas2D.ActionButton(
                    "LMB Drag",
                    Canvas2D.ActionKind.LeftDrag);
            {
                // Only the drag binding is explicitly enabled here; the hover binding keeps its
                // default state.
                binding.IsEnabled = true;
            }
            dragBinding = binding;
            hoverBinding = new Canvas2D.ActionButton(
                "Hover",
                Canvas2D.ActionKind.Hover);
        }
    }
}
