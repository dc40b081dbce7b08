/*
 * Contract for computing a string hash of a file bundle's content.
 */
namespace FileBundles
{
    public interface IBundleHasher
    {
        string ComputeHash(IFileBundle file);
    }
}
