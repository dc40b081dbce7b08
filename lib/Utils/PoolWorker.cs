using System;
using System.Threading;

namespace Utils
{
    /// <summary>
    /// An EventWorker whose runs go to the shared thread pool (normal priority only).
    /// </summary>
    public class PoolWorker : EventWorker
    {
        protected override void Dispatch(Action run)
        {
            ThreadPool.QueueUserWorkItem(state => run());
        }
    }
}
