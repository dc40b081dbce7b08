/*
 * Starts a job from one string or from a sequence, returning its monitor.
 */
using System.Collections.Generic;

namespace Documents
{
    public interface IJobStarter
    {
        IJobMonitor Start(string worker);
        IJobMonitor Start(IEnumerable<string> catalog);
    }
}
