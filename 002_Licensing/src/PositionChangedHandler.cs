/*
 * Callback for a position change to (x, y); here isActive comes before the coordinates.
 */
namespace Licensing
{
    internal delegate void PositionChangedHandler(object sender, bool isActive, double x, double y);
}
