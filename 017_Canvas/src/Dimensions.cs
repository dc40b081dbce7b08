/*
 * Holds a width and height that can only be read from outside, because the setters are private.
 * The constructor does no validation, so zero, negative or NaN values are stored as given.
 */
namespace Canvas
{
    public class Dimensions
    {
        private double width;
        private double height;
        public Dimensions(
            double width,
            double height
        )
        {
            this.Width = width;
            this.Height = height;
        }
        public double Width
        {
            get { return this.width; }
            private set { this.width = value; }
        }
        public double Height { get { return this.height; } private set { this.height = value; } }
    }
}
