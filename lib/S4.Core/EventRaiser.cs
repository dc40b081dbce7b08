using System;

namespace S4.Core
{
    /// <summary>
    /// Raises an event held in a delegate field: nothing happens while no handler is attached.
    /// </summary>
    public static class EventRaiser
    {
        public static void Raise(Action handler)
        {
            if (handler != null)
                handler();
        }

        public static void Raise<T>(Action<T> handler, T argument)
        {
            if (handler != null)
                handler(argument);
        }

        public static void Raise<T1, T2>(Action<T1, T2> handler, T1 first, T2 second)
        {
            if (handler != null)
                handler(first, second);
        }
    }
}
