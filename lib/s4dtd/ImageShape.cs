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
            urgd = image;
            urge = width;
            urgf = height;
            urgg = position;
            urgh = alignment;
            urgi = opacity;
        }

        public Image urgd { get; set; }

        public double urge { get; }

        public double urgf { get; }

        public Point2D urgg { get; }

        public LabelPosition urgh { get; }

        public double urgi { get; }

        public void Dispose()
        {
            urgd.Dispose();
        }
    }
}
