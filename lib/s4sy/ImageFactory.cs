using System.Drawing;
using System.Drawing.Imaging;

namespace s4sy
{
    /// <summary>
    /// Makes the pictures of the library's items.
    /// </summary>
    public interface ImageFactory
    {
        ItemImage CreateImage(Image image, ImageFormat format, string name, string[] tags);
    }
}
