/*
 * Creates a mapping calculation run for a renderable.
 */
namespace Licensing
{
    internal interface IRunHandleFactory
    {
        Licensing.IRunHandle CreateMappingCalculation(Licensing.IRenderable renderable);
    }
}
