namespace Licensing
{
    using global::Geometry;

#pragma warning disable

    /// <summary>
    /// Result class for the area determination
    /// </summary>
    internal class HitResult
    {
        /// <summary>
        /// Immutable pair of an area and the height at which it was hit, filled from the closest
        /// RayHit.
        /// </summary>
        public HitResult(IEditableItem area, double distance)
        {
            Area = area;
            Distance = distance;
        }

        /// <summary>
        /// Gets the area.
        /// </summary>
        public IEditableItem Area { get; private set; }

        /// <summary>
        /// Gets the height at which the area was hit.
        /// </summary>
        public double Distance { get; private set; }
    }
}
