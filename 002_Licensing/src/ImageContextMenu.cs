using System;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// The picture menu of the dock views: export hands the captured image to the view's callback
    /// as it stands at the click, copy puts it on the clipboard with the watermark.
    /// </summary>
    internal static class ImageContextMenu
    {
        public static ContextMenuStrip Create(IImageSource source, Func<ImageCallback> exportCallback)
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add(BRASATRA.Focus.Strings.CommonLabelExportPicture, null, (sender, e) => exportCallback()?.Invoke(source.CaptureImage()));
            menu.Items.Add(BRASATRA.Focus.Strings.CommonLabelCopyPictureToClipboard, null, (sender, e) =>
            {
                var image = source.CaptureImage();
                MainForm.DrawWatermark(image);
                Clipboard.SetImage(image);
            });
            return menu;
        }
    }
}
