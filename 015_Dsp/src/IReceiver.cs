using Dsp;

namespace Dsp
{
    /// <summary>
    /// Accepts vectors pushed to it.
    /// </summary>
    public interface IReceiver
    {

        void Receive(Vector3 vector);
    }
}
