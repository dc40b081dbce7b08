/*
 * Checks a selection tracker for multiple element groups or for any element group item.
 */
namespace Licensing
{
    internal interface IVisibilityToggle
    {
        bool HasMultipleElementGroups(ISelectionTracker tracker);
        bool HasAnyElementGroupItem(ISelectionTracker tracker);
    }
}
