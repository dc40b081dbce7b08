/*
 * Moves a node by dragging it. On start, the offset calculator records the start point and updates
 * are suspended through Show. On each move, the calculator's offset is added to the node's origin,
 * and the node is assigned to the closest area. On end, the node is executed and the suspender's
 * Hide is called. Hover highlights the node's tag and shows a hand cursor. This mode keeps no flag
 * of its own for the drag order.
 */
namespace Licensing
{
    sealed class MoveDragMode : ProfileFlowBase
    {
        private readonly IExecutableNode node;
        private readonly IRefreshable2 updateSuspender;
        private readonly Canvas2D.IGridContext context;
        private readonly IRelationManager relations;
        private readonly IObservableSeries<IGroupNode2> groups;
        private readonly IHitTester hitTester;
        private readonly IValueHolder3 highlightingSelection;
        private readonly DragOffsetCalculator offsetCalculator;

        public MoveDragMode(
            Paths.LayoutEngine layout,
            IExecutableNode node,
            IPositionable projection,
            IRefreshable2 updateSuspender,
            Canvas2D.IGridContext context,
            IRelationManager relations,
            IHitTester hitTester,
            IObservableSeries<IGroupNode2> groups,
            IValueHolder3 highlightingSelection,
            IProfileHolder profile)
            : base(
                new[]
                {
                    new Canvas2D.ActionButton(
                        "LMB Drag",
                        Canvas2D.ActionKind.LeftDrag),
                    new Canvas2D.ActionButton(
                        "Hover",
                        Canvas2D.ActionKind.Hover)
                },
                profile)
        {
            this.node = node;
            this.updateSuspender = updateSuspender;
            this.context = context;
            this.relations = relations;
            this.hitTester = hitTester;
            this.groups = groups;
            this.highlightingSelection = highlightingSelection;

            // The hit region is 3.175e-3 wide, centred on x = 0, and runs from y = 0 up to
            // 6.35e-3, so it is twice as tall as it is wide.
            var region =
                new Paths.BoundingBox(
                    new EventRunner.Point2D(
                        -1.5875e-3,
                        0.0),
                    new EventRunner.Point2D(
                        1.5875e-3,
                        635.0e-5));

            Frame = new Canvas2D.CellLayout(region,
                          s4dtg.Alignment2.Physical,
                          300.0e-6,
                          s4dtg.Alignment2.Physical);

            // The calculator is shared by OnDragStarted and OnDragged, so SetStartPoint must run
            // before any CalculateOffset.
            offsetCalculator = new DragOffsetCalculator(layout,
                            projection);
        }
        public override void OnDragStarted(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            offsetCalculator.SetStartPoint(point);
            updateSuspender.Show();
            Presenter.ViewMode =
                s4dtg.CursorType.SizeAll;
        }
        public override void OnEntered(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            highlightingSelection.Assign(node.Tag);
            Presenter.ViewMode =
                s4dtg.CursorType.Hand;
        }
        public override void OnDragged(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // The offset is added to the node's current origin, not to the origin at drag start,
            // so each call's result builds on the previous moves.
            var od =
                node.Body.Position.Origin + offsetCalculator.CalculateOffset(point);
            node.Body.Position.Origin = od;
            // The label is recomputed on every move from the new origin.
            UpdateLabel(od);
        }
        public override void OnDragEnded(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            // The node is executed before updates resume.
            node.Execute();
            updateSuspender.Hide();
        }
        public override void OnLeft(
            EventRunner.ObjectId id,
            EventRunner.Point2D point)
        {
            highlightingSelection.Accept(node.Tag);
        }
        /// <summary>
        /// The node is assigned to the closest area when one is found and Alt is not held;
        /// otherwise any old assignment is cleared.
        /// </summary>
        private void UpdateLabel(EventRunner.Point3D position)
        {
            HitResult hit;
            // The 3D position is split into its X, Y plane point and its Z value for the hit test.
            // The Alt check runs only when a hit was found, and hit.Area is read only when both
            // conditions hold.
            if (hitTester.TryFindClosest(
                    groups,
                    new EventRunner.Point2D(
                        position.X,
                        position.Y),
                    position.Z,
                    out hit) &&
                !context.TryActivate(
                    s4dtg.KeyCode.Alt))
            {
                relations.SetLabel(node,
                          hit.Area);
            }
            else
            {
                relations.ClearLabel(
                    node);
            }
        }
    }
}
