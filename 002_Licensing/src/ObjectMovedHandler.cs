/*
 * Callback for an object moved to (x, y), with its active flag and point constraint.
 */
namespace Licensing
{
    internal delegate void ObjectMovedHandler(object sender, double x, double y, bool isActive, PointConstraint constraint);

}
