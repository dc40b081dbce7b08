using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Documents
{
    public interface IImageConverter
    {
        /// <param name="image">The image to create a page image from.</param>
        /// <param name="format">The image's format.</param>
        /// <param name="name">The image's filepath.</param>
        /// <param name="tags">A list of tags associated with this image.</param>
        IPageImage Convert(Image image, ImageFormat format, string name = "", IEnumerable<string> tags = null);
    }
}
