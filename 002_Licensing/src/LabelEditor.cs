namespace Licensing
{
    using BRASATRA.Focus.GUI.WinForms;
    using BRASATRA.Focus.Model;
    using System.Linq;

#pragma warning disable

    /// <summary>
    /// Implements <see cref="IRelationManager"/>.
    /// </summary>
    internal class LabelEditor : IRelationManager
    {
        private readonly IDocumentState documentState;

        public LabelEditor(IDocumentState state)
        {
            documentState = state;
        }

        /// <summary>
        /// Removes the area assignment of a point.
        /// </summary>
        /// <param name="node">The point whose assignment is removed.</param>
        public void ClearLabel(IExecutableNode node)
        {
            // First throws when no receiver matches the node's id Value.
            documentState.ReceiverManager.Receivers.First(point => node.Header.Value == point.Store.Value).Model = null;
        }

        /// <summary>
        /// Assigns an area to a point.
        /// </summary>
        public void SetLabel(IExecutableNode node, IEditableItem target)
        {
            var point = documentState.ReceiverManager.Receivers.First(candidate => node.Header.Value == candidate.Store.Value);
            // The lookup goes across all zones' areas by id Value; First throws when no area matches.
            var shape = documentState.AudienceZoneManager.Strokes.SelectMany(zone => zone.Geometry.Areas, (zone, area) => new { zone, area }).Where(entry => entry.area.Store.Value == target.Header.Value).Select(entry => entry.area).First();
            point.Model = shape;
        }
    }
}
