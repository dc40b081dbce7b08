namespace Highlighting
{
    using S4.Core;
    using ColorVector = S4.Core.Point3D;
    using s4dgi;

    /// <summary>
    /// Class holding a corner of a triangle with its colors for both sides.
    /// </summary>
    public class Corner : ICorner
    {
        /// <summary>
        /// Index is stored as given; the code here does not check it against any vertex list.
        /// </summary>
        private readonly int index;
        private readonly ColorVector point;
        private readonly Brush frontColors;
        private readonly Brush backColors;

        /// <summary>
        /// Initializes a new instance of the <see cref="Corner"/> class.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="point">The point.</param>
        /// <param name="frontColors">The colors of the front side.</param>
        /// <param name="backColors">The colors of the back side.</param>
        public Corner(int index, ColorVector point, Brush frontColors, Brush backColors)
        {
            // Front and back colors may be the same or different brushes; both are kept by
            // reference.
            this.index = index;
            this.point = point;
            this.frontColors = frontColors;
            this.backColors = backColors;
        }

        public int Index { get { return this.index; } }

        public ColorVector Point { get { return this.point; } }

        public Brush FrontColors { get { return this.frontColors; } }

        public Brush BackColors { get { return this.backColors; } }
    }
}
