/*
 * Shared base for the system display items. It keeps the media source that each item was built
 * from. Display name, thumbnail, caption, weight and system type are all read from that source.
 * Subclasses supply the color, the text tags and the parsed license definition, and decide
 * IsActive. Picture is loaded lazily from the definition's logo and cached, with a plain colored
 * placeholder when no logo image can be read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using eaba;

using s3;

namespace Licensing
{
    abstract class SystemItemBase : IStyleInfo
    {
        public abstract Color DisplayColor { get; }
        public abstract string NameText { get; }
        public abstract string ModelCode { get; }
        public abstract string VersionTag { get; }
        public abstract string GroupTag { get; }
        public abstract string CategoryTag { get; }
        public abstract License SystemData { get; }

        public SystemItemBase()
        {

        }

        protected SystemItemBase(IMediaInfo source)
        {
            this.source = source;
            // Every item starts inactive; subclass constructors set IsActive from the license
            // level.
            IsActive = false;
        }

        public bool IsActive
        {
            get => isActive;
            protected set => isActive = value;
        }

        public Bitmap Picture
        {
            get
            {
                // Loaded on first access and then reused, so the logo is decoded at most once per
                // item unless loading returns null.
                if (picture == null)
                {
                    picture = LoadImage(SystemData);
                }
                return picture;
            }
        }

        public string DisplayName => source.Name;

        public Bitmap Thumbnail => source.Thumbnail;

        public bool IsMultiChannel
        {
            get
            {
                // Only these three definition types count as multi-channel; every other type
                // returns false.
                switch (SystemType)
                {
                    case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
                    case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
                    case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
                        return true;
                }
                return false;
            }
        }

        public IMediaInfo Source => source;

        public BRASATRA.Focus.Model.SystemDefinitionType SystemType => source.DefinitionType;

        public virtual string Caption => source.Author;

        /// <summary>
        /// Weight is the source's version number, not a physical weight.
        /// </summary>
        public double Weight => source.Version;

        protected static Bitmap LoadImage(License license)
        {
            Bitmap bitmap = null;
            try
            {
                // Uses the logo image at index 1. Empty data skips decoding, and any exception,
                // such as a missing index or undecodable bytes, is printed to the console and
                // leads to the placeholder.
                if (license.Logo.Images[1].Data.Length != 0)
                {
                    MemoryStream memoryStream = new MemoryStream(license.Logo.Images[1].Data);
                    Image image = new Bitmap(memoryStream);
                    // Copying into a new Bitmap frees the result from the stream. A GDI+ bitmap
                    // built from a stream needs that stream kept open, so without this copy
                    // closing the stream would break the image.
                    bitmap = new Bitmap(image);
                    image.Dispose();
                    memoryStream.Close();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
            if (bitmap != null)
                return bitmap;

            // Placeholder is 234 by 60 pixels filled with the background color. The slightly
            // larger rectangle is clipped to the bitmap and simply covers all of it.
            bitmap = new Bitmap(234, 60);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(license.BackgroundColor)))
            {
                graphics.FillRectangle(brush, 0, 0, 235, 60 + 1);
            }
            return bitmap;
        }

        readonly IMediaInfo source;
        System.Drawing.Bitmap picture;
        bool isActive;
    }
}
