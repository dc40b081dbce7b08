/*
 * Creates a new area in the zone that the group's Tag refers to, with the two points as its
 * corners, and returns it wrapped with that zone in a view model.
 */
namespace Licensing
{
    using BRASATRA.Focus.Model;
    using global::Geometry;
    using System.Linq;

#pragma warning disable

    /// <summary>
    /// Creates audience areas spanned by two points.
    /// </summary>
    internal class SegmentBuilder : IPointResolver
    {
        private readonly IPageModel pageModel;

        public SegmentBuilder(IPageModel model)
        {
            pageModel = model;
        }

        /// <summary>
        /// Creates an audience area from two points.
        /// </summary>
        public IEditableItem CreateSegment(EventRunner.Point2D start, EventRunner.Point2D end, IGroupNode2 group)
        {
            // First throws when no stroke in the page model matches the group's Tag.
            var zone = pageModel.Strokes.First(candidate => candidate == group.Tag);

            // The default name numbers the area one past the zone's current AreaCount: with 2
            // areas it is formatted with 3. Coordinates go in as start.X, end.X, start.Y, end.Y.
            var viewModel = new AudienceZoneViewModel(
                zone.Geometry.AddArea(zone, string.Format(BRASATRA.Focus.Strings.DefaultNameAudienceAreaX, zone.Geometry.AreaCount + 1), start.X, end.X, start.Y, end.Y, Anchor.Start, false),
                zone);

            return viewModel;
        }
    }
}
