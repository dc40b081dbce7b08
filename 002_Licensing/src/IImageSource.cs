/*
 * Has a HasData check, and captures bitmaps either unsized or at a given width and height.
 */
namespace Licensing
{
    internal interface IImageSource
    {
        bool HasData();
        System.Drawing.Bitmap CaptureImage();
        System.Drawing.Bitmap CaptureImageSized(int width, int height);
    }
}
