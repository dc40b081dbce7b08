/*
 * Maps System.Drawing ImageFormat values to lowercase file extensions, either as an extension
 * method or through a plain static call that forwards to it.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Documents
{
    public static class ImageFormatExtensions
    {
        /// <summary>
        /// Covers nine standard formats; Jpeg maps to "jpeg" and Icon to "ico".
        /// </summary>
        private static readonly IDictionary<ImageFormat, string> Extensions = new Dictionary<ImageFormat, string>
        {
            {ImageFormat.Bmp, "bmp"},
            {ImageFormat.Emf, "emf"},
            {ImageFormat.Exif, "exif"},
            {ImageFormat.Gif, "gif"},
            {ImageFormat.Icon, "ico"},
            {ImageFormat.Jpeg, "jpeg"},
            {ImageFormat.Png, "png"},
            {ImageFormat.Tiff, "tiff"},
            {ImageFormat.Wmf, "wmf"}
        };

        public static string GetExtension(ImageFormat format)
        {
            return format.ToExtension();
        }

        public static string ToExtension(this ImageFormat format)
        {
            // ImageFormat equality compares the format Guid; any format not in the table, such as
            // MemoryBmp, gives "unknown", and a null format throws from ContainsKey.
            return (Extensions.ContainsKey(format)) ? Extensions[format] : "unknown";
        }
    }
}
