namespace Highlighting
{
    using System.Drawing;
    using S4.Core;
    using ColorVector = S4.Core.Point3D;
    using s4dgi;

    /// <summary>
    /// Class implementing a vertex with a color.
    /// </summary>
    public class ColoredVertex : IColoredVertex
    {
        /// <summary>
        /// Position and color are fixed at construction.
        /// </summary>
        private readonly ColorVector position;
        private readonly Color color;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColoredVertex"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="color">The color.</param>
        public ColoredVertex(ColorVector position, Color color)
        {
            this.position = position;
            this.color = color;
        }

        public ColorVector Position { get { return this.position; } }

        public Color Color { get { return this.color; } }
    }
}
