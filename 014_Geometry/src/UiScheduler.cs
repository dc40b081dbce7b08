/*
 * Captures the synchronization context current at construction as a task scheduler, so
 * continuations scheduled on it run on that context.
 */
using System.Threading.Tasks;

namespace Geometry
{
    internal class UiScheduler : IDefaultScheduler
    {
        private readonly TaskScheduler _taskSchedulerAbstraction;

        public UiScheduler()
        {
            _taskSchedulerAbstraction = TaskScheduler.FromCurrentSynchronizationContext();
        }

        public TaskScheduler Scheduler => _taskSchedulerAbstraction;
    }
}
