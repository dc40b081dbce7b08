/*
 * Adds a shape for an item at a 3D position with a 2D offset.
 */
namespace Licensing
{
    internal interface IPositionUpdater
    {
        void AddShape(s4co.Point3D position, s4co.Point2D offset, Licensing.IEditableItem item);
    }
}
