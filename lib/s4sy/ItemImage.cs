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
            tuqb = image;
            tupz = formatName;
            tupv = name;
            tuqa = tags;
        }

        /// <summary>
        /// The picture.
        /// </summary>
        public Image tuqb { get; }

        /// <summary>
        /// The name of the format it is stored in ("Png"), as ImageFormatConverter reads it.
        /// </summary>
        public string tupz { get; }

        /// <summary>
        /// The picture's name.
        /// </summary>
        public string tupv { get; }

        /// <summary>
        /// What the picture is used as ("logo", "banner").
        /// </summary>
        public string[] tuqa { get; }
    }
}
