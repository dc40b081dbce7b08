/*
 * Holds one image together with its placement (x, y, a Vector transform and a ContentAlignment
 * value named material) and an opacity, all kept as plain mutable fields behind get/set
 * properties. The constructor rejects a null image, and Dispose disposes the image the layer holds
 * at that moment, so the layer owns whatever image it was given or last assigned.
 */
using System;
using Math2;
using Model;

namespace App.Rendering
{
    public class ImageLayer : IImageLayer, IDisposable
    {
        private System.Drawing.Image image;
        private double x;
        private double y;
        private Vector transform;
        private ContentAlignment material;
        /// <summary>
        /// The only constructor always overwrites this initial 1 with its opacity argument.
        /// </summary>
        private double opacity = 1;

        public ImageLayer(System.Drawing.Image image, double x, double y, Vector transform, ContentAlignment material, double opacity)
        {
            // A null image throws ArgumentNullException, with no parameter name given.
            this.image = image ?? throw new ArgumentNullException();
            this.x = x;
            this.y = y;
            this.transform = transform;
            this.material = material;
            this.opacity = opacity;
        }

        public void Dispose()
        {
            // Only the image currently held is disposed, which may be one assigned through the
            // Image setter rather than the one passed in.
            image.Dispose();
        }

        public System.Drawing.Image Image
        {
            get { return image; }
            set { image = value; }
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public Vector Transform
        {
            get { return transform; }
            set { transform = value; }
        }

        public ContentAlignment Material
        {
            get { return material; }
            set { material = value; }
        }

        public double Opacity
        {
            get { return opacity; }
            set { opacity = value; }
        }
    }
}
