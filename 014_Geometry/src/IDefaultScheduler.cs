/*
 * Internal contract that exposes a TaskScheduler through one read-only property.
 */
using System.Threading.Tasks;

namespace Geometry
{
    internal interface IDefaultScheduler
    {
        TaskScheduler Scheduler { get; }
    }
}
