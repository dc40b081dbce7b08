/*
 * The current page (settable, 1 is the first page) and the total page count.
 */
namespace App.Ui
{
    public interface IPageState
    {
        int CurrentPage { get; set; }

        int PageCount { get; }
    }
}
