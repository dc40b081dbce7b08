namespace Highlighting
{
    using System.Drawing;

    /// <summary>
    /// Class holding the three colors used to draw a shaded element.
    /// </summary>
    public class ShadedColors : s4dgi.Brush
    {
        /// <summary>
        /// The three colors are fixed at construction; instances never change.
        /// </summary>
        private readonly Color primary;
        private readonly Color secondary;
        private readonly Color tertiary;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadedColors"/> class.
        /// </summary>
        /// <param name="primary">The primary color.</param>
        /// <param name="secondary">The secondary color.</param>
        /// <param name="tertiary">The tertiary color.</param>
        public ShadedColors(Color primary, Color secondary, Color tertiary)
        {
            // The colors are stored as given; no checks on alpha or value range are made.
            this.primary = primary;
            this.secondary = secondary;
            this.tertiary = tertiary;
        }

        public Color Primary { get { return this.primary; } }

        public Color Secondary { get { return this.secondary; } }

        public Color Tertiary { get { return this.tertiary; } }
    }
}
