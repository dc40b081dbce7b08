namespace Licensing
{
    /// <summary>
    /// Delegate that receives one bitmap and returns nothing.
    /// </summary>
    internal delegate void ImageCallback(System.Drawing.Bitmap image);
}
