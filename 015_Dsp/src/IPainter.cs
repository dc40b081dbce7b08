/*
 * Draws onto an IGraphicsContext, given the ILayerHost it paints for.
 */
namespace s3
{
    public interface IPainter
    {

        void Paint(IGraphicsContext context, ILayerHost host);
    }
}
