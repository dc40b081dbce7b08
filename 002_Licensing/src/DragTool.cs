/*
 * Moves a document's layout origin by dragging over a bounding box, with hover feedback. A drag
 * must run OnDragStarted, then any number of OnDragged calls, then OnDragEnded; the isDragging
 * flag enforces that order and throws otherwise. state is shown for the length of the drag, and
 * the document is rebuilt once, at the end.
 */
using S4.Core;
using Geometry;
using s4dtd;
using s4dtg;
using System;


namespace Licensing {
    internal sealed class DragTool : ProfileFlowBase {
        private readonly DragOffsetCalculator dragOffset;
        private readonly IPanelModel document;
        private readonly IRefreshable2 state;
        private bool isDragging;

        /// <summary>
        /// Registers two actions with the base class, hover and left-button drag. The frame wraps
        /// the given box, and dragOffset measures pointer movement against hotSpot and teamData.
        /// </summary>
        public DragTool(LayoutEngine hotSpot, BoundingBox boundingBox, IPanelModel document, IPositionable teamData, IRefreshable2 state, IProfileHolder worldSpace) : base(new ActionButton[] { new ActionButton("Hover", ActionKind.Hover), new ActionButton("LMB Drag", ActionKind.LeftDrag) }, worldSpace) {
            this.state = state;
            Frame = new CellLayout(boundingBox, s4dtg.Alignment2.Data, 1.0E-3, s4dtg.Alignment2.Physical);
            this.document = document;
            dragOffset = new DragOffsetCalculator(hotSpot, teamData);
        }

        public override void OnDragStarted(ObjectId pick, Point2D referencePickPoint) {
            BeginDragMode();
            // The start point is recorded only after the mode check, so a rejected second start
            // leaves the running drag's start point intact.
            dragOffset.SetStartPoint(referencePickPoint);
            state.Show();
        }

        public override void OnEntered(ObjectId pick, Point2D referencePickPoint) {
            Presenter.ViewMode = CursorType.Hovered;
        }

        public override void OnDragged(ObjectId pick, Point2D referencePickPoint) {
            CheckDragMode();
            // Each drag step adds the computed offset to the origin at once, while the Rebuild is
            // deferred until the drag ends.
            document.Layout.Position.Origin += dragOffset.CalculateOffset(referencePickPoint);
        }

        public override void OnDragEnded(ObjectId pick, Point2D referencePickPoint) {
            EndDragMode();
            document.Rebuild();
            state.Hide();
        }

        private void BeginDragMode() {
            if (isDragging) {
                throw new Exception($"Cannot start dragging when already in drag mode.");
            }
            isDragging = true;
        }

        private void CheckDragMode() {
            if (!isDragging) {
                throw new Exception($"Cannot drag when not in drag mode.");
            }
        }

        private void EndDragMode() {
            if (!isDragging) {
                throw new Exception($"Cannot end drag when not in drag mode");
            }
            isDragging = false;
        }
    }
}
