/*
 * Builds one 468x60 PNG banner resource for a loudspeaker system. CreateBanners asks
 * CreateBannerImage for the bitmap, derives the resource name from manufacturer, model and
 * version, and wraps it all in a private BannerEntry with fixed tags. CreateBannerImage draws the
 * first logo image scaled to the banner height and pinned to the left edge. When the logo bytes
 * are empty or cannot be decoded, it falls back to a plain fill of the system's background color.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using TELVETIX.Base;
using FileBundles;

namespace SpeakerProfiles
{
    [Export]
    public class BannerGenerator : IBannerGenerator
    {
        public static System.Drawing.Imaging.ImageFormat BannerImageFormat => System.Drawing.Imaging.ImageFormat.Png;
        public static IEnumerable<string> BannerTags => new[] { "logo", "banner" };
        public const string BannerNameFormat = "{0}_Banner468";

        public IEnumerable<IImageResource> CreateBanners(GeneralSystem system)
        {
            Bitmap image = CreateBannerImage(system);
            // The invariant culture and two decimals give the same text in any locale, e.g. a
            // version of 1.5 becomes "1.50".
            string version = string.Format(CultureInfo.InvariantCulture, "{0:F2}", system.Version);
            string id = string.Concat(new[] { system.Manufacturer.ToLower(), ".", system.ModelName.ToLower(), ".", version });
            // Lower-cased manufacturer "Abc", model "X12" and version "1.50" produce the name
            // "abc.x12.1.50_Banner468".
            string name = string.Format(BannerNameFormat, id);
            IImageResource banner = new BannerEntry(image, BannerImageFormat, name, BannerTags);
            return new List<IImageResource>() { banner };
        }

        /// <summary>
        /// Converts the system's packed ARGB integer into a Color for the fill overload below.
        /// </summary>
        private static Bitmap CreatePlainBanner(GeneralSystem system)
        {
            return CreatePlainBanner(Color.FromArgb(system.BackgroundColor));
        }

        private static Bitmap CreatePlainBanner(Color color)
        {
            Bitmap banner = new Bitmap(468, 60);
            using (var graphics = Graphics.FromImage(banner))
            {
                using (var brush = new SolidBrush(color))
                {
                    graphics.FillRectangle(brush, 0, 0, banner.Width, banner.Height);
                }
            }
            return banner;
        }

        private static Bitmap CreateBannerImage(GeneralSystem system)
        {
            Bitmap banner = new Bitmap(468, 60);
            // Reads only the first logo image. Before each fallback the bitmap allocated above is
            // disposed, so that only the returned bitmap remains.
            if(system.Logo.Images[0].Data.Length == 0)
            {
                banner.Dispose();
                return CreatePlainBanner(system);
            }
            MemoryStream stream = new MemoryStream(system.Logo.Images[0].Data);
            Image logo;
            try
            {
                logo = Image.FromStream(stream);
            }
            catch (System.ArgumentException)
            {
                banner.Dispose();
                return CreatePlainBanner(system);
            }

            using (logo)
            using (Graphics graphics = Graphics.FromImage(banner))
            {
                // Scaling keeps the logo's aspect ratio at the full banner height. For example, a
                // 200x120 logo gives a scale of 2.0 and is drawn 100x60. A logo wider than 468
                // after scaling is cut off at the right edge, and any area to the right of a
                // narrower logo is left undrawn.
                float scale = (float)logo.Height / (float)banner.Height;

                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                int width = (int) System.Math.Round( (float) logo.Width / scale );
                graphics.DrawImage(logo, 0, 0, width, banner.Height);
            }

            return banner;
        }

        /// <summary>
        /// Read-only IImageResource that holds the generated bitmap, its format, its name and its
        /// tags exactly as passed in.
        /// </summary>
        private class BannerEntry : IImageResource
        {
            private readonly string name;
            private readonly System.Drawing.Image image;
            private readonly IEnumerable<string> tags;
            private readonly System.Drawing.Imaging.ImageFormat format;

            public BannerEntry(
                Bitmap image,
                System.Drawing.Imaging.ImageFormat format,
                string name,
                IEnumerable<string> tags)
            {
                this.name = name;
                this.image = image;
                this.tags = tags;
                this.format = format;
            }

            public string Name => name;

            public Image Picture => image;

            public IEnumerable<string> Tags => tags;

            public System.Drawing.Imaging.ImageFormat Format => format;
        }
    }
}
