/*
 * Produces an image of the view, stamps the watermark on it, and either puts it on the clipboard
 * or writes it to a user-chosen file. The image format is chosen from the file extension, and
 * SupportedFormats gives the save dialog the same extensions that the switch in SaveToFile
 * accepts.
 */
using System.Collections.Generic;
using BRASATRA.Focus;
using FileDialogs;
using Geometry;

namespace Licensing
{
    internal class ImageExportCommand : IPlaybackControl
    {
        private readonly IImageProducer imageProducer;
        private readonly DialogFactory dialogFactory;
        private readonly IImageReceiver watermarkAdder;

        public ImageExportCommand(IImageProducer imageProducer, DialogFactory dialogFactory, IImageReceiver watermarkAdder)
        {
            // All three dependencies are checked before any is stored, so a null argument leaves
            // no partly built command.
            ArgumentGuard.ThrowIfNullNamed(imageProducer, "SideViewEditorToImageConverter");
            ArgumentGuard.ThrowIfNullNamed(dialogFactory, "GuiFactory");
            ArgumentGuard.ThrowIfNullNamed(watermarkAdder, "WatermarkAdder");
            this.imageProducer = imageProducer;
            this.dialogFactory = dialogFactory;
            this.watermarkAdder = watermarkAdder;
        }

        public void CopyToClipboard()
        {
            var bitmap = imageProducer.CreateImage();
            watermarkAdder.AddWatermark(bitmap);
            // The watermark is drawn onto the bitmap before it reaches the clipboard, so the
            // copied image always carries it.
            System.Windows.Forms.Clipboard.SetImage(bitmap);
        }

        public void SaveToFile()
        {
            var fileDialog = dialogFactory.Create<ISaveFileDialog>();
            fileDialog.SetFileTypes(SupportedFormats);
            // Nothing is rendered or written unless Validate returns true.
            if (fileDialog.Validate())
            {
                var fileName = fileDialog.SelectedFileName;
                // The using block disposes the image after it is saved, and also when an
                // unsupported extension throws.
                using (var image = imageProducer.CreateImage())
                {
                watermarkAdder.AddWatermark(image);
                // The match ignores case, so ".PNG" is saved as PNG. A
                // name with no dot gives LastIndexOf of -1, and Substring then throws.
                var ext = fileName.Substring(fileName.LastIndexOf('.')).ToLowerInvariant();
                // Example: "Plot.JPEG" gives ".jpeg" and saves as JPEG. "out.txt" gives ".txt",
                // which reaches the default case.
                switch (ext)
                {
                    case ".bmp":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case ".gif":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Gif);
                        break;
                    // Both .jpg and .jpeg map to the JPEG encoder, just as .tif and .tiff below
                    // both map to TIFF.
                    case ".jpg":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case ".jpeg":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        break;
                    case ".png":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                        break;
                    case ".tiff":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
                        break;
                    case ".tif":
                        image.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
                        break;
                    // The image has already been produced and watermarked by this point, but no
                    // file is written.
                    default:
                        throw new System.ArgumentException("Unsuported Filetype");
                } 
                }
            }
        }

        /// <summary>
        /// One shared list for all instances. It is wrapped read-only, so callers cannot add or
        /// remove entries.
        /// </summary>
        public static IList<FileType> SupportedFormats => supportedFormats;

        /// <summary>
        /// Each of the seven extensions has a matching case in SaveToFile. An entry added here
        /// without a case would be offered in the dialog but rejected on save.
        /// </summary>
        private static readonly IList<FileType> supportedFormats = new List<FileType>()
        {
            new FileType("bmp", Strings.FileTypeDescriptionBmp),
            new FileType("gif", Strings.FileTypeDescriptionGif),
            new FileType("jpg", Strings.FileTypeDescriptionJpg),
            new FileType("jpeg", Strings.FileTypeDescriptionJpeg),
            new FileType("png", Strings.FileTypeDescriptionPng),
            new FileType("tif", Strings.FileTypeDescriptionTif),
            new FileType("tiff", Strings.FileTypeDescriptionTiff),
        }.AsReadOnly();
    }
}
