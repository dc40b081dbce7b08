/*
 * A job that can be started and stopped and exposes a Result of type s4sy.ILocalServer.
 */
namespace Licensing
{
    public interface ISimulationJob
    {
        s4sy.ILocalServer Result { get; }

        void Start();

        void Stop();
    }
}
