namespace Highlighting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Class holding extensions for the <see cref="Bitmap"/> class.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Resizes a picture with high quality interpolation using wrapping.
        /// </summary>
        /// <param name="bitmap">The bitmap to resize.</param>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        /// <returns>The new bitmap with the new size.</returns>
        public static Bitmap Resize(this Bitmap bitmap, int newWidth, int newHeight)
        {
            // Rejects sizes below one before any GDI+ object is created.
            CheckDimensions(newWidth, newHeight);

            Rectangle destinationRect = new Rectangle(0, 0, newWidth, newHeight);
            Bitmap destinationImage = new Bitmap(newWidth, newHeight);

            // Keeps the source DPI so the physical size metadata carries over.
            destinationImage.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);

            using (Graphics graphic = Graphics.FromImage(destinationImage))
            {
                // SourceCopy overwrites destination pixels, alpha included, instead of blending
                // with the empty canvas.
                graphic.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphic.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphic.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (ImageAttributes wrapMode = new ImageAttributes())
                {
                    // Mirrored tiling feeds the interpolation at the borders with mirrored source
                    // pixels instead of transparent ones, which would darken the edges.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphic.DrawImage(bitmap, destinationRect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            // The caller owns and must dispose the returned bitmap; the source is left untouched.
            return destinationImage;
        }

        /// <summary>
        /// Gets the bitmaps content.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <returns>The bitmaps contents with the format of the bitmap as "A,R,G,B" or "B,G,R,A" where the left side corresponds to the lowest address in memory.</returns>
        public static byte[] ToBytes(this Bitmap bitmap)
        {
            // Only 32 bpp ARGB is accepted, so each pixel is four bytes.
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new ArgumentException($"The given image is required to have a pixel format of {PixelFormat.Format32bppArgb} but has {bitmap.PixelFormat}.");
            }

            BitmapData bitmapData = null;
            try
            {
                // Creates the data locking rectangle with start and extension.
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                // Locks in the bitmap's own format so no conversion happens during the copy.
                bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);

                // Copies the data
                var dataLength = bitmapData.Stride * bitmap.Height;
                var data = new byte[dataLength];
                Marshal.Copy(bitmapData.Scan0, data, 0, dataLength);
                return data;
            }
            finally
            {
                // Unlock runs even when the copy throws, so the bitmap does not stay locked.
                if (bitmapData != null)
                {
                    bitmap.UnlockBits(bitmapData);
                }
            }
        }

        /// <summary>
        /// Converts the picture to the given pixel format.
        /// </summary>
        /// <param name="bitmap">The bitmap to convert.</param>
        /// <param name="pixelFormat">The pixel format.</param>
        /// <returns>The new bitmap with the new pixel format.</returns>
        public static Bitmap ConvertFormat(this Bitmap bitmap, PixelFormat pixelFormat)
        {
            // Requesting the current format is treated as an error, not as a copy.
            if (bitmap.PixelFormat == pixelFormat)
            {
                throw new InvalidOperationException($"The given bitmap already has the requested format ({bitmap.PixelFormat}->{pixelFormat}).");
            }

            // Both the source and target formats must be in the list below, otherwise the call
            // throws before anything is allocated.
            if (!supportedPixelFormats.Contains(bitmap.PixelFormat))
            {
                throw new InvalidOperationException($"There is no conversion from the given bitmaps format available ({bitmap.PixelFormat}->{pixelFormat}).");
            }

            if (!supportedPixelFormats.Contains(pixelFormat))
            {
                throw new InvalidOperationException($"There is no conversion to the requested bitmap format available ({bitmap.PixelFormat}->{pixelFormat}).");
            }

            var newBitmap = new Bitmap(bitmap.Width, bitmap.Height, pixelFormat);

            using (var graphicObject = Graphics.FromImage(newBitmap))
            {
                // GDI+ performs the pixel conversion while drawing; the source bitmap is left
                // unchanged.
                graphicObject.DrawImage(bitmap, new System.Drawing.Rectangle(0, 0, newBitmap.Width, newBitmap.Height));
            }

            return newBitmap;
        }

        /// <summary>
        /// Check if the dimensions given are valid.
        /// </summary>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        private static void CheckDimensions(int newWidth, int newHeight)
        {
            // Zero or negative sizes throw ArgumentException.
            if (newWidth < 1)
            {
                throw new ArgumentException($"Invalid width ({newWidth}).");
            }

            if (newHeight < 1)
            {
                throw new ArgumentException($"Invalid height ({newHeight}).");
            }
        }

        /// <summary>
        /// Exposes the same list instance used for the checks.
        /// </summary>
        public static IEnumerable<PixelFormat> SupportedFormats => supportedPixelFormats;

        private static readonly List<PixelFormat> supportedPixelFormats = new List<PixelFormat>()
                                                                              {
                                                                                  PixelFormat.Format16bppRgb555,
                                                                                  PixelFormat.Format16bppRgb565,
                                                                                  PixelFormat.Format24bppRgb,
                                                                                  PixelFormat.Format32bppRgb,
                                                                                  PixelFormat.Format32bppPArgb,
                                                                                  PixelFormat.Format48bppRgb,
                                                                                  PixelFormat.Format64bppPArgb,
                                                                                  PixelFormat.Format32bppArgb,
                                                                                  PixelFormat.Format64bppArgb
                                                                              };
    }
}
