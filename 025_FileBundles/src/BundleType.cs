/*
 * Names the bundle kinds; BundleConverter produces only Gll, Spk and Dll.
 */
namespace FileBundles
{
    public enum BundleType
    {
        Spk,
        Gll,
        Dll,
        Mat,
        None
    }
}
