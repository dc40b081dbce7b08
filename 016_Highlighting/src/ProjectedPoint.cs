namespace Highlighting
{
    /// <summary>
    /// Class holding a point on the screen.
    /// </summary>
    public class ProjectedPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectedPoint"/> class.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <param name="y">The vertical coordinate.</param>
        public ProjectedPoint(double x, double y)
        {
            // Coordinates are set once and are read-only from outside.
            this.X = x;
            this.Y = y;
        }

        public double X { get; private set; }

        public double Y { get; private set; }
    }
}
