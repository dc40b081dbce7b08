/*
 * Draws the product name from the project settings onto the given bitmap in place. The text is
 * bold, at 1.5 times the default font size, near the top-right corner, in black at about a quarter
 * opacity. It works in a fixed sequence: build a text path at the origin, move it into the corner,
 * then fill it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Licensing
{
    internal class WatermarkAdder : IImageReceiver
    {
        private readonly IProjectSettings settings;

        public WatermarkAdder(IProjectSettings appCustomization)
        {
            // The settings are required because every watermark reads ProductName and DefaultFont
            // from them.
            if (appCustomization == null)
                throw new ArgumentNullException("appCustomization");

            this.settings = appCustomization;
        }

        public void AddWatermark(System.Drawing.Bitmap image)
        {
            // The Graphics and the GraphicsPath are disposed here once the mark is drawn, so the
            // GDI+ resources are released promptly.
            using (Graphics graphics = CreateGraphics(image))
            using (GraphicsPath text = this.CreateTextPath())
            {
                // The path is moved before it is filled; filling first would draw the text at the
                // origin, clipped off the top-left.
                PositionPath(image, text);

                FillPath(graphics, text);
            }
        }

        private static Graphics CreateGraphics(System.Drawing.Bitmap image)
        {
            Graphics graphics = Graphics.FromImage(image);
            // HighQuality smoothing antialiases the glyph edges of the filled path.
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            return graphics;
        }

        private GraphicsPath CreateTextPath()
        {
            GraphicsPath graphicsPath = new GraphicsPath();
            // Bold is ORed into the default style, so italic or underline stay. AddString takes
            // the size in world units, so a font size of 10 gives an em height of 15 pixels.
            graphicsPath.AddString(
                this.settings.ProductName,
                this.settings.DefaultFont.FontFamily,
                    (int)(this.settings.DefaultFont.Style | FontStyle.Bold),
                this.settings.DefaultFont.Size * 1.5f,
                new Point(),
                new StringFormat());
            return graphicsPath;
        }

        private static void PositionPath(System.Drawing.Bitmap image, GraphicsPath path)
        {
            RectangleF bounds = path.GetBounds();
            using (Matrix matrix = new Matrix())
            {
                // Places the text's right edge 102 pixels in from the image's right edge and its
                // top at y=2. Example: an 800-pixel-wide image with bounds.Right 150 shifts the
                // path by 548 in X.
                matrix.Translate(image.Width - bounds.Right - 102, -bounds.Top + 2);
                path.Transform(matrix);
            }
        }

        private static void FillPath(Graphics graphics, GraphicsPath path)
        {
            // Alpha 63 out of 255 gives roughly 25% opacity, so the view stays visible beneath the
            // text.
            var color = Color.FromArgb(63, Color.Black);
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.FillPath(brush, path);
            }
        }
    }
}
