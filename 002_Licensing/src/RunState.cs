/*
 * Lifecycle states of a run: idle, running, paused and stopped.
 */
namespace Licensing
{
    public enum RunState
    {
        Idle,
        Running,
        Paused,
        Stopped
    }
}
