using System.Drawing;
using System.Drawing.Imaging;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// Makes the pictures of the library's items, stored in the given format.
    /// </summary>
    public class StandardImageFactory : ImageFactory
    {
        public ItemImage CreateImage(Image image, ImageFormat format, string name, string[] tags)
        {
            return new ItemImage(image, new ImageFormatConverter().ConvertToString(format), name, tags);
        }
    }
}
