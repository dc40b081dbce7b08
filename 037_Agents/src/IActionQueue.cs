using System;

namespace Agents
{
    public interface IActionQueue
    {
        /// <summary>
        /// Raised when the queue has no actions left.
        /// </summary>
        event Action Drained;
        void Enqueue(Action action);
        void Flush();
        void Clear();
    }
}
