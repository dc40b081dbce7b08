namespace Licensing
{
    using System.Linq;
    using System.Drawing;
    using BRASATRA.Focus.Model;
    using global::Geometry;

#pragma warning disable

    /// <summary>
    /// Implements <see cref="IPositionUpdater" />.
    /// </summary>
    internal class LabelAdder : IPositionUpdater
    {
        private IDocumentState documentState;

        public LabelAdder(IDocumentState state)
        {
            documentState = state;
        }

        /// <summary>
        /// Creates a numbered point where the user clicked.
        /// </summary>
        /// <param name="position">The point the user clicked.</param>
        /// <param name="offset">The offset to drag the point by.</param>
        /// <param name="area">The area to attach the point to (optional).</param>
        public void AddShape(EventRunner.Point3D position, EventRunner.Point2D offset, IEditableItem area)
        {
            var point = new NumberedPoint();
            point.Model = null;

            // The drag end is the clicked x/y shifted by the offset, for example (1,2) with offset
            // (0.5,-1) gives (1.5,1).
            var dragEnd = new PointF((float)position.X + (float)offset.X, (float)position.Y + (float)offset.Y);

            point.Position = new PointF((float)position.X, (float)position.Y);
            point.ApplyDrag(new PointF((float)position.X, (float)position.Y),
                       dragEnd,
                          null,
                          false);

            // Set the plane.
            point.Z = position.Z;

            if (area != null)
            {
                // First throws when no audience area header matches, so a non-null area has to
                // exist in the manager.
                var shape = documentState.AudienceZoneManager.GetAreas().First(candidate => candidate.Store == area.Header);
                point.Model = shape;
            }

            // Set the number.
            point.Number = documentState.Receivers.Count + 1;
            documentState.ResolveNoiseLevels(point);

            point.RaiseChanged(this, Scope.Primary, ProjectChangedStage.FromGUI);
        }
    }
}
