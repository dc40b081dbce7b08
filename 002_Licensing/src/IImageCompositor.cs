/*
 * Joins two bitmaps into one, either horizontally or vertically as AlignmentMode selects.
 */
namespace Licensing
{
    internal interface IImageCompositor
    {
        System.Drawing.Bitmap StitchImages(System.Drawing.Bitmap first, System.Drawing.Bitmap second, Licensing.AlignmentMode alignment);
    }
}
