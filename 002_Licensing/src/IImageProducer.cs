/*
 * Creates one bitmap image, taking no arguments.
 */
namespace Licensing
{
    internal interface IImageProducer
    {
        System.Drawing.Bitmap CreateImage();
    }
}
