using System;
using System.Drawing;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// A picture of a scene node (002's image overlays): the image, its size, its anchor point, how it
    /// stands against the anchor, and its opacity. Disposing it disposes the image.
    /// </summary>
    public class ImageShape : IImageItem, IDisposable
    {
        public ImageShape(Image image, double width, double height, Point2D position, LabelPosition alignment, double opacity)
        {
            Image = image;
            Width = width;
            Height = height;
            Position = position;
            Alignment = alignment;
            Opacity = opacity;
        }

        public Image Image { get; set; }

        public double Width { get; }

        public double Height { get; }

        public Point2D Position { get; }

        public LabelPosition Alignment { get; }

        public double Opacity { get; }

        public void Dispose()
        {
            Image.Dispose();
        }
    }
}
