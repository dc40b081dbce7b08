/*
 * Gives read access to collections of batches, jobs and documents.
 */
using S4.Core;
using Geometry;

namespace Canvas
{
    public interface IProvider
    {
        Collection<IBatch> Batches { get; }
        Collection<IJob> Jobs { get; }
        Collection<IDocument> Documents { get; }
    }
}
