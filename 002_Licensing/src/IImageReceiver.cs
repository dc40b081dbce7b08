/*
 * Adds a watermark to a given bitmap.
 */
namespace Licensing
{
    internal interface IImageReceiver
    {
        void AddWatermark(System.Drawing.Bitmap image);
    }
}
