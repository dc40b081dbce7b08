namespace LibTessDotNet.Double
{
    /// <summary>Specifies a desired winding order for the resulting polygons. They are guaranteed to be convex per-polygon.</summary>
    public enum ContourOrientation
    {
        /// <summary>The contours are emitted with the same orientation as they are described and are thus not guaranteed to be convex.</summary>
        Original = 0,
        /// <summary>The contours are emitted in clockwise order and are guaranteed to be convex.</summary>
        /// <remarks>This is often the prefered orientation.</remarks>
        Clockwise = 1,
        /// <summary>The contours are emitted in counter-clockwise order and are guaranteed to be convex.</summary>
        CounterClockwise = 2,
    }
}
