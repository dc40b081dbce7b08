using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace FileBundles
{
    /// <summary>
    /// A named image with free-form tags; Format states how Picture is encoded.
    /// </summary>
    public interface IImageResource
    {
        string Name { get; }

        /// <summary>
        ///     Image resource
        /// </summary>
        Image Picture { get; }

        IEnumerable<string> Tags { get; }

        /// <summary>
        ///     Image format of the Image Resource
        /// </summary>
        ImageFormat Format { get; }
    }
}
