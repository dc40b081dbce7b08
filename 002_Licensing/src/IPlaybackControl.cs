/*
 * Copies to the clipboard or saves to a file.
 */
namespace Licensing
{
    internal interface IPlaybackControl
    {
        void CopyToClipboard();
        void SaveToFile();
    }
}
