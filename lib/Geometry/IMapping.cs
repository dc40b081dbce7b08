using S4.Core;

namespace Geometry
{
    /// <summary>
    /// Maps a scene node's local points into its parent's (world) coordinates (020's scene tree and
    /// plot viewport; 022 calls it fwod).
    /// </summary>
    public interface IMapping
    {
        Point2D Map(Point2D point);

        /// <summary>The inverse: a world point in the node's coordinates (019's hit zones).</summary>
        Point2D Unmap(Point2D point);
    }
}
