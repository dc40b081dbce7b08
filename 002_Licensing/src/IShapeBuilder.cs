/*
 * Gets the source geometry filter bank for a panel model.
 */
namespace Licensing
{
    internal interface IShapeBuilder
    {
        s4gvm.FilterBank GetSourceGeometry(IPanelModel source);
    }
}
