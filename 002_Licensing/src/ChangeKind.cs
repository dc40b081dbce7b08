/*
 * Kinds of change to an object, numbered from 1, so 0 matches none of them.
 */
namespace Licensing
{
    public enum ChangeKind
    {
        Added = 1,
        Removed,
        Moved,
        Resized,
        Rotated,
        Renamed,
        Hidden,
        Shown
    }
}
