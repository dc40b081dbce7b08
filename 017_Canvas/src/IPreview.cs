/*
 * Supplies a thumbnail image as a System.Drawing bitmap.
 */
using System.Drawing;

namespace Canvas
{
    public interface IPreview
    {
        System.Drawing.Bitmap Thumbnail { get; }
    }
}
