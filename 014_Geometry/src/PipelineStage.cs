/*
 * Internal enum of five ordered pipeline stages, numbered zero through four.
 */
namespace Geometry
{
    internal enum PipelineStage
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
    }
}
