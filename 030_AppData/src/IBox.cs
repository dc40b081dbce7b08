/*
 * Settable top and bottom positions, hidden and frozen flags, and an export method.
 */
namespace App.Data
{
    public interface IBox
    {
        double Top { get; set; }
        double Bottom { get; set; }
        bool IsHidden { get; set; }
        bool IsFrozen { get; set; }

        object Export();
    }
}
