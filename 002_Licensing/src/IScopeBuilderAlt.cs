/*
 * Creates a 2D box case visual from a frame and a position.
 */
namespace Licensing
{
    internal interface IScopeBuilderAlt
    {
        IBackground CreateBox2DCase(Licensing.IFrameSource frame, Licensing.IPositionable position);
    }
}
