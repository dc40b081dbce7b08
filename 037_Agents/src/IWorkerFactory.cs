/*
 * Creates an IWorker from the IWorkerContext it is given.
 */
namespace Agents
{
    public interface IWorkerFactory
    {
        IWorker CreateWorker(IWorkerContext context);
    }
}
