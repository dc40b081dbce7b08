using System.Drawing;

namespace s4sy
{
    /// <summary>
    /// A picture of an item of the library (a logo or banner), with the format it is stored in.
    /// </summary>
    public class ItemImage
    {
        public ItemImage(Image image, string formatName, string name, string[] tags)
        {
            Picture = image;
            FormatName = formatName;
            Name = name;
            Tags = tags;
        }

        /// <summary>
        /// The picture.
        /// </summary>
        public Image Picture { get; }

        /// <summary>
        /// The name of the format it is stored in ("Png"), as ImageFormatConverter reads it.
        /// </summary>
        public string FormatName { get; }

        /// <summary>
        /// The picture's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// What the picture is used as ("logo", "banner").
        /// </summary>
        public string[] Tags { get; }
    }
}
