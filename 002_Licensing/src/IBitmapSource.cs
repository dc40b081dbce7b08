/*
 * Renders a preview bitmap at the given width and height in pixels.
 */
namespace Licensing
{
    internal interface IBitmapSource
    {
        System.Drawing.Bitmap RenderPreview(int width, int height);
    }
}
