/*
 * Creates a bitmap of the requested size and pixel format filled with one color. It checks the
 * dimensions first, then paints a full-size rectangle with a solid brush through a Graphics
 * object. Graphics and brush are disposed before returning, and the caller owns the returned
 * bitmap.
 */
namespace Highlighting
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public static class BitmapFactory
    {
        public static Bitmap CreateSolid(int width, int height, Color color, PixelFormat pixelFormat = PixelFormat.Format32bppArgb)
        {
            // Runs before allocation, so a width or height below 1 fails with an ArgumentException
            // naming the bad value.
            CheckDimensions(width, height);

            Bitmap bitmap = new Bitmap(width, height, pixelFormat);

            // Graphics.FromImage throws for indexed pixel formats, so only non-indexed formats can
            // be filled this way.
            using (var graphics = Graphics.FromImage(bitmap))
            {
                using (Brush brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, new Rectangle(0, 0, width, height));
                }
            }

            return bitmap;
        }

        private static void CheckDimensions(int width, int height)
        {
            // Width is checked before height, so 0 x 0 reports the width.
            if (width < 1)
            {
                throw new ArgumentException($"Invalid width ({width}).");
            }

            if (height < 1)
            {
                throw new ArgumentException($"Invalid height ({height}).");
            }
        }
    }
}
