/*
 * Declares a worker with start, stop, a settable running flag, two calls that take actions, and a
 * wait on a condition.
 */
namespace Persistence2
{
    public interface IWorker
    {
        bool IsRunning { get; set; }

        void Start();
        void Stop();
        void Execute(System.Action action);
        void Schedule(System.Action action);
        void WaitUntil(System.Func<bool> condition);

    }
}
