/*
 * Wraps a Bitmap so its pixels can be read and written through a raw uint pointer. Lock must run
 * before GetPixel or FillSquare, because it fixes the pixel format to Format32bppRgb and sets the
 * pointer both of them use. Unlock must follow to release the bits. Each row holds width uints, so
 * a pixel sits at offset y * width + x.
 */
using System;
using static System.Math;
using System.Drawing;
using System.Drawing.Imaging;

namespace Persistence2
{
    public class FastBitmap
    {
        private readonly Bitmap bitmap; // File bitmap   
        private readonly int height;          // Bitmap height
        private readonly int width;         // Bitmap width
        private BitmapData bitmapData;     // Bitmap data
        private unsafe uint* pixels;       // Pointer for the bitmap data

        public FastBitmap(Bitmap source)
        {
            bitmap = source;
            width = bitmap.Width;
            height = bitmap.Height;
        }
        public unsafe void Lock(ImageLockMode mode)
        {
            bitmapData =
              bitmap.LockBits(new Rectangle(0, 0,
                                         width, height), mode,
                                         PixelFormat.Format32bppRgb);

            // Scan0 points at the first row, and the pointer stays valid only until Unlock.
            pixels = (uint*)(void*)bitmapData.Scan0;        // set pointer to bitmap's memory location.
        }
        public void Unlock()
        {
            bitmap.UnlockBits(bitmapData);
        }

        public unsafe uint GetPixel(int x, int y)
        {
            // There is no bounds check here, so x and y must already lie inside the bitmap.
            uint* imagePointer = pixels + (y * width); // get pointer to row        
            uint pixel = imagePointer[x];           // cache the pixel value
            return pixel & 0x00ffffff;                // return the r/g/b but ignore alpha
        }
        private unsafe void SetPixel(int x, int y, uint color)
        {
            // Points outside the bitmap are dropped silently.
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                uint* imagePointer = pixels + (y * width); // get pointer to row        
                imagePointer[x] = color;                 // set the pixel value
            }
        }
        public unsafe void FillSquare(int x, int y, int radius, uint color)
        {
            // Radius 0 writes the single point through SetPixel, which checks it against the
            // bounds.
            if (radius == 0)
            {
                SetPixel(x, y, color);
                return;
            }

            // Clipping keeps the square inside the bitmap: x=2, radius=3 and width 10 give columns
            // 0 to 5 instead of -1 to 5.
            int iStart = Max(0, y - radius);
            int iEnd = Min(height - 1, y + radius);
            int jStart = Max(0, x - radius);
            int jEnd = Min(width - 1, x + radius);

            for (int i = iStart; i <= iEnd; i++)
            {
                uint* imagePointer = pixels + (i * width);

                for (int j = jStart; j <= jEnd; j++)
                {
                    imagePointer[j] = color;
                }
            }
        }
    }
}
