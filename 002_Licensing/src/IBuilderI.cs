/*
 * Creates a pager like IBuilderH, but places it by an IPositionable rather than a layout engine.
 */
namespace Licensing
{
    internal interface IBuilderI
    {
        Licensing.IExtendedHandle CreatePager(Licensing.IPanelModel source, Licensing.IPositionable position, int start, int count);
    }
}
