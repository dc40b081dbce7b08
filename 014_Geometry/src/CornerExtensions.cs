/*
 * Builds corners by mixing a tracker's values: GetMinCorner takes Current X with Original Y, and
 * GetMaxCorner takes Original X with Current Y.
 */
namespace Geometry
{
    public static class CornerExtensions
    {
        public static Geometry.Vector2 GetMinCorner(this Geometry.IChangeTracker tracker) => new Geometry.Vector2(tracker.Current.X, tracker.Original.Y);

        public static Geometry.Vector2 GetMaxCorner(this Geometry.IChangeTracker tracker) => new Geometry.Vector2(tracker.Original.X, tracker.Current.Y);
    }
}
