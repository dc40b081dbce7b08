using s4co;
using s4ge;

namespace Canvas
{
    public interface IProvider
    {
        Collection<IBatch> Batches { get; }
        Collection<IJob> Jobs { get; }
        Collection<IDocument> Documents { get; }
    }
}
