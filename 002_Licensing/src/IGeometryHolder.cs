/*
 * Creates a bounds calculator, whose CalculateBounds returns a bounding box.
 */
namespace Licensing
{
    internal interface IGeometryHolder
    {
        Licensing.IGeometryProvider CreateBoundsCalculator();
    }
}
