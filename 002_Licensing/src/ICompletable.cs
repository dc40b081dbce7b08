/*
 * Single operation that shows a dialog.
 */
namespace Licensing
{
    internal interface ICompletable
    {
        void ShowDialog();
    }
}
