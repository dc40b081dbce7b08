/*
 * Creates a pager handle over a panel model from a layout engine, a start and a count.
 */
namespace Licensing
{
    internal interface IBuilderH
    {
        Licensing.IExtendedHandle CreatePager(Licensing.IPanelModel source, s4ge.LayoutEngine layout, int start, int count);
    }
}
