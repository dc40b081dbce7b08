/*
 * Contract for creating the filename flag attached to stored items.
 */
namespace FileBundles
{
    public interface IFlagFactory
    {
        ItemFlag CreateFilenameFlag(string fileName);
    }
}
