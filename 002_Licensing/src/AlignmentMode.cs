/*
 * Direction argument that IImageCompositor.StitchImages takes along with its two bitmaps.
 */
namespace Licensing
{
    internal enum AlignmentMode
    {
        Horizontal,
        Vertical
    }
}
