/*
 * Two load states; NotLoaded is zero and so is the default.
 */
namespace Licensing
{
    internal enum LoadState
    {
        NotLoaded,
        Loaded
    }
}
