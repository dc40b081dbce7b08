/*
 * Creates an editable segment between two 2D points under a parent node.
 */
namespace Licensing
{
    internal interface IPointResolver
    {
        Licensing.IEditableItem CreateSegment(s4co.Point2D start, s4co.Point2D end, Licensing.IGroupNode2 parent);
    }
}
