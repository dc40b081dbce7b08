/*
 * Creates an aiming line visual from a frame, a position, an index and a layout.
 */
namespace Licensing
{
    internal interface IScopeBuilder
    {
        IBackground CreateAimingLineVisu(Licensing.IFrameSource frame, Licensing.IPositionable position, int index, s4ge.LayoutEngine layout);
    }
}
