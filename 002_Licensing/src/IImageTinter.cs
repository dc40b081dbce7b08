/*
 * Renders a bitmap on a background colour in one of three ways: at a given width only, with the
 * colour alone, or at a full width and height.
 */
namespace Licensing
{
    internal interface IImageTinter
    {
        System.Drawing.Bitmap RenderToWidth(int width, System.Drawing.Color background);
        System.Drawing.Bitmap RenderByColor(System.Drawing.Color background);
        System.Drawing.Bitmap RenderSize(int width, int height, System.Drawing.Color background);
    }
}
