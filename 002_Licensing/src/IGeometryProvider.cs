/*
 * Computes a bounding box; IGeometryHolder.CreateBoundsCalculator creates it.
 */
namespace Licensing
{
    internal interface IGeometryProvider
    {
        s4ge.BoundingBox CalculateBounds();
    }
}
