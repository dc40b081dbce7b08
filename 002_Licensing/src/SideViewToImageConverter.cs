/*
 * Renders the view with a white colour argument, either at its own size or at a given width. When
 * the preview flag is ready, a preview strip of matching height is stitched on horizontally;
 * otherwise the rendered bitmap is returned as is.
 */
using System.Drawing;
using s4fgwi;
using Geometry;

namespace Licensing
{
    internal class SideViewToImageConverter : IImageProducer
    {
        private readonly IImageTinter imageTinter;
        private readonly IImageCompositor imageCompositor;
        private readonly IFlagSource previewFlag;
        private readonly IBitmapSource previewSource;
        private readonly IDisplayMetrics displayMetrics;

        public SideViewToImageConverter(
            IImageTinter imageTinter,
            IImageCompositor imageCompositor,
            IFlagSource previewFlag,
            IBitmapSource previewSource,
            IDisplayMetrics displayMetrics)
        {
            ArgumentGuard.ThrowIfNull(imageTinter);
            ArgumentGuard.ThrowIfNull(imageCompositor);
            ArgumentGuard.ThrowIfNull(previewFlag);
            ArgumentGuard.ThrowIfNull(previewSource);
            ArgumentGuard.ThrowIfNull(displayMetrics);

            this.imageTinter = imageTinter;
            this.imageCompositor = imageCompositor;
            this.previewFlag = previewFlag;
            this.previewSource = previewSource;
            this.displayMetrics = displayMetrics;
        }

        public Bitmap CreateImage()
        {
            var pixels = imageTinter.RenderByColor(Color.White);
            return ComposeImage(pixels);
        }

        public Bitmap CreateImageWithWidth(int width)
        {
            var pixels = imageTinter.RenderToWidth(width, Color.White);
            return ComposeImage(pixels);
        }

        private Bitmap ComposeImage(Bitmap image)
        {
            if (previewFlag.IsReady)
            {
                // A 50-pixel strip at the default DPI, scaled to the current DPI and truncated to
                // an int. Example: 144 against 96 DPI gives 75.
                var width = (int)(50f * displayMetrics.CurrentDpi / displayMetrics.DefaultDpi);
                // The preview is rendered at the image's height so the horizontal stitch lines up
                // edge to edge.
                var size = previewSource.RenderPreview(width, image.Height);
                return imageCompositor.StitchImages(image, size, AlignmentMode.Horizontal);
            }

            // When the flag is not ready, no compositing happens and the tinted bitmap itself is
            // returned.
            return image;
        }
    }
}
